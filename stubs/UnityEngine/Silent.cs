// Part of the Unity engine stand-in: rendering, sound and animation pieces that draw or play nothing here.
using System;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void SetTrigger(string name) { }
		public void SetFloat(string name, float value) { }
		public void SetBool(string name, bool value) { }
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing; keeps the clip, whether it loops and whether it was told to play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		Material _material;
		public Material material { get { return _material ?? (_material = new Material()); } }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Camera : Behaviour { }

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public sealed class HideInInspector : Attribute { }
}
