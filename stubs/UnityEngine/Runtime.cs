// Stand-in for Unity's runtime services: Time (simulated), Debug (to standard error), Random
// (System.Random, seeded by DARTS_RANDOM_SEED), Input (what the host injects), Application,
// Screen and PlayerPrefs (a file under persistentDataPath, which DARTS_DATA_DIR points at).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public static class Random
	{
		static System.Random _random = New(null);

		static System.Random New(int? seed)
		{
			int parsed;
			if (seed == null && int.TryParse(Environment.GetEnvironmentVariable("DARTS_RANDOM_SEED"), out parsed)) seed = parsed;
			return seed == null ? new System.Random() : new System.Random(seed.Value);
		}
		internal static void Seed(int? seed) { _random = New(seed); }

		public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }
		public static float value { get { return (float)_random.NextDouble(); } }
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = _random.NextDouble() * Math.PI * 2, radius = Math.Sqrt(_random.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.touches.Count; } }
		public static Touch GetTouch(int index) { return Engine.touches[index]; }
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		/// <summary>
		/// Only the left button is reported here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
	}

	public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android, WebGLPlayer, LinuxPlayer }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("DARTS_DATA_DIR");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "darts-device");
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>
		/// platform is always LinuxPlayer and version always "1.0" here, where Unity reports the
		/// running player's platform and its build version.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 here, where Unity reports the current screen or window size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class PlayerPrefs
	{
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Load()
		{
			return System.IO.File.Exists(File)
				? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File))
				: new Dictionary<string, object>();
		}

		static void Set(string key, object value)
		{
			Dictionary<string, object> prefs = Load();
			prefs[key] = value;
			System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(prefs, Formatting.Indented));
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Load().TryGetValue(key, out value) && value is string s ? s : defaultValue;
		}
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Load().TryGetValue(key, out value) && value is long l ? (int)l : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value); }
	}
}
