// Stand-in for the Unity engine's platform services: time, input, the app, the screen, logging, saved preferences,
// the camera and the editor attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { Space, Escape }

	public struct Touch {
		public Vector3 position;
	}

	public static class Input {
		internal static float horizontal;
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static float GetAxis(string axisName) { return axisName == "Horizontal" ? horizontal : 0; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		// No touch screen and no accelerometer here
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}

	public static class Application {
		public static int targetFrameRate;
		public static bool isMobilePlatform { get { return false; } }

		// The folder named by TUNNELRUSH_DATA, or TunnelRushData under the working directory
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("TUNNELRUSH_DATA");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "TunnelRushData" : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("[browser] opens " + url); }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int width = 1920;
		public static int sleepTimeout;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	// Kept in memory and written to the data folder on Save, as Unity does on Save and at quit
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values {
			get {
				if (values == null)
					values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('='))
						.ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static float GetFloat(string key, float defaultValue) {
			return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static int GetInt(string key, int defaultValue) { return (int)GetFloat(key, defaultValue); }
		public static void SetInt(string key, int value) { SetFloat(key, value); }

		public static void Save() {
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class Camera : Behaviour {
		// The active camera tagged MainCamera
		public static Camera main {
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	public class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip) { }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}
}

namespace UnityEngine.SocialPlatforms {
	// Nothing here calls it; a namespace needs a type for other assemblies to see it
	public interface ISocialPlatform { }
}
