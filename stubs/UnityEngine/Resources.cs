// Part of the Unity engine stand-in: assets, levels and layers (replaces Resources, TextAsset, Application, LayerMask).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// A registered prefab, else a text file under the program's Resources folder (any
		/// extension) as a TextAsset; art that is not there is null.
		/// </summary>
		public static Object Load(string path)
		{
			if (Host.Prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				return new TextAsset { _name = Path.GetFileName(full), text = File.ReadAllText(file) };
			return null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Application
	{
		/// <summary>Ends the scene: the host records the name in Host.LoadedLevel.</summary>
		public static void LoadLevel(string name) { Host.LoadedLevel = name; }
	}

	public struct LayerMask
	{
		public static string LayerToName(int layer)
		{
			switch (layer)
			{
				case 0: return "Default";
				case 8: return "Bullet";
				case 9: return "Kicker";
				case 10: return "TeamA";
				case 11: return "TeamB";
				case 18: return "Wall";
				case 20: return "Post";
				default: return "";
			}
		}
	}
}
