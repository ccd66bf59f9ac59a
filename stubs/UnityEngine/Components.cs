// Stand-in for the Unity engine's built-in components and assets: Camera, Animator, AudioSource, AudioClip,
// AudioListener, MeshRenderer, Material, Texture, MeshFilter, Mesh, ParticleSystem and RectTransform. They
// hold plain state that scripts, the host and tests read; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// The active camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects())
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && go.tag == "MainCamera" && go.activeInHierarchy)
					{
						return camera;
					}
				}
				return null;
			}
		}

		// A perspective ray from the camera through a screen point (pixels, origin at the bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = MathF.Tan(fieldOfView * MathF.PI / 360f);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((2f * position.x / Screen.width - 1f) * tan * aspect, (2f * position.y / Screen.height - 1f) * tan, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public float speed = 1f;
		public bool playing = true;

		public void Stop()
		{
			playing = false;
		}

		public void StartPlayback()
		{
			playing = true;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			ints[name] = value;
		}

		public int GetInteger(string name)
		{
			return ints.TryGetValue(name, out int value) ? value : 0;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		bool paused;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			paused = false;
		}

		public void Stop()
		{
			isPlaying = false;
			paused = false;
		}

		public void Pause()
		{
			paused = isPlaying || paused;
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying = isPlaying || paused;
			paused = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Texture : Object
	{
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class MeshRenderer : Component
	{
		public Material material = new Material();
	}

	public class Mesh
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class ParticleSystem : Component
	{
	}

	public class RectTransform : Component
	{
		public Vector3 anchoredPosition3D;
	}
}
