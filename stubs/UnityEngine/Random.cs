// Engine stand-in: replaces Unity's Random, a xorshift128 generator that `seed` restarts.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint _x, _y, _z, _w;

		static Random() { seed = Environment.TickCount; }

		/// <summary>Restarts the sequence: the same seed gives the same numbers.</summary>
		public static int seed
		{
			set
			{
				_x = (uint)value;
				_y = _x * 1812433253u + 1u;
				_z = _y * 1812433253u + 1u;
				_w = _z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = _x ^ (_x << 11);
			_x = _y; _y = _z; _z = _w;
			return _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
		}

		/// <summary>min up to max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * ((Next() & 0x7FFFFF) / 8388607f);
		}

		/// <summary>min up to max, max excluded; min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(Next() % (uint)(max - min));
		}
	}
}
