// Stand-in for the Unity engine's runtime services: Time, Input, Screen, SystemInfo, PlayerPrefs (kept in a
// file), Application, Handheld, QualitySettings, WWW and SceneManager. The host sets the input, the screen and
// the device; nothing is shown, and movies and links are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			scale = 1f;
		}

		internal static void Advance()
		{
			deltaTime = Engine.FrameTime * scale;
			time += deltaTime;
		}
	}

	public enum TouchPhase
	{
		Began,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum DeviceType
	{
		Handheld,
		Desktop
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType = DeviceType.Desktop;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	// The host sets the pointer and the touches before a frame; a press counts as down in its first frame only.
	public static class Input
	{
		static bool wasPressed;
		public static Vector3 mousePosition;
		public static bool mousePressed;
		public static Touch[] touches = new Touch[0];

		internal static void Reset()
		{
			wasPressed = false;
			mousePressed = false;
			touches = new Touch[0];
		}

		internal static void EndFrame()
		{
			wasPressed = mousePressed;
		}

		public static bool GetMouseButton(int button) => button == 0 && mousePressed;
		public static bool GetMouseButtonDown(int button) => button == 0 && mousePressed && !wasPressed;
		public static bool GetMouseButtonUp(int button) => button == 0 && !mousePressed && wasPressed;
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}

	// Values live in one text file, a line each: key, type and value split by tabs. Path is the file's place.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, (char type, string value)> values = new Dictionary<string, (char, string)>();
		public static string Path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(Path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(Path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3)
				{
					values[parts[0]] = (parts[1][0], parts[2]);
				}
			}
		}

		static void Set(string key, char type, string value)
		{
			values[key] = (type, value);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, (char type, string value)> entry in values)
			{
				lines.Add(entry.Key + "\t" + entry.Value.type + "\t" + entry.Value.value);
			}
			File.WriteAllLines(Path, lines);
		}

		static string Get(string key, char type)
		{
			return values.TryGetValue(key, out var entry) && entry.type == type ? entry.value : null;
		}

		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value);
		public static int GetInt(string key) => int.Parse(Get(key, 'i') ?? "0", CultureInfo.InvariantCulture);
		public static float GetFloat(string key) => float.Parse(Get(key, 'f') ?? "0", CultureInfo.InvariantCulture);
		public static string GetString(string key) => Get(key, 's') ?? "";
	}

	public static class Application
	{
		// Set by Quit; the host ends the program when it sees it.
		public static bool QuitRequested;

		public static void Quit()
		{
			QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public enum FullScreenMovieControlMode
	{
		Hidden
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill
	}

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("PlayFullScreenMovie: " + path);
		}
	}

	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = index;
		}

		public static int GetQualityLevel()
		{
			return level;
		}
	}

	// A real HTTP GET with the framework's client, which honours http_proxy. It is done when the constructor
	// returns; error is null only for a success status.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string error { get; }
		public bool isDone { get; }

		public WWW(string url)
		{
			try
			{
				using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
				{
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public int buildIndex;
	}

	public class AsyncOperation
	{
	}

	// Loads replace the current scene at the end of the frame.
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.RequestScene(sceneBuildIndex);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			Engine.RequestScene(sceneBuildIndex);
			return new AsyncOperation();
		}

		public static Scene GetActiveScene()
		{
			return new Scene { buildIndex = Engine.LoadedScene };
		}
	}
}
