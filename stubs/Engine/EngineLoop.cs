// Stand-in for the Unity engine's player loop. This class is the stand-in's own, not a Unity API: it clears and
// starts the one scene, runs its frames and passes on the app's pause and quit, as the engine would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class EngineLoop {
		class Pending { public MonoBehaviour target; public string method; public float due; public Action action; }

		static bool loaded;
		static List<Pending> invokes = new List<Pending>();
		static List<Pending> later = new List<Pending>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Takes every object out of the scene and resets the clock, the input and the loaded PlayerPrefs
		public static void NewScene() {
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null) go.Remove();
			loaded = false;
			invokes.Clear();
			later.Clear();
			Time.time = Time.unscaledTime = 0;
			Time.timeScale = 1;
			Input.horizontal = 0;
			Input.keysUp.Clear();
			PlayerPrefs.Reload();
		}

		// Starts the scene: Awake on every active object (the types of the script execution order first), then
		// OnEnable, then Start
		public static void Load(params Type[] executionOrder) {
			loaded = true;
			MonoBehaviour[] all = Behaviours().OrderBy(b => {
				int i = Array.IndexOf(executionOrder, b.GetType());
				return i < 0 ? executionOrder.Length : i;
			}).ToArray();
			foreach (MonoBehaviour b in all) Awake(b);
			foreach (MonoBehaviour b in all) Call(b, "OnEnable", null);
			foreach (MonoBehaviour b in all) Start(b);
		}

		// Runs frames of 1/60 s for the given time
		public static void Run(float seconds) {
			for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++) Frame(1f / 60);
		}

		public static void Frame(float delta) {
			Time.unscaledDeltaTime = delta;
			Time.deltaTime = delta * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += delta;
			// A component made during this frame starts and updates from the next one
			MonoBehaviour[] all = Behaviours().ToArray();
			foreach (MonoBehaviour b in all) Start(b);
			if (Time.timeScale > 0)
				foreach (MonoBehaviour b in all) Call(b, "FixedUpdate", null);
			foreach (MonoBehaviour b in all) Call(b, "Update", null);
			foreach (Pending p in invokes.Where(p => p.due <= Time.time).ToArray()) {
				invokes.Remove(p);
				if (p.target) Call(p.target, p.method, null);
			}
			foreach (Pending p in later.Where(p => p.due <= Time.unscaledTime).ToArray()) {
				later.Remove(p);
				p.action();
			}
			Input.keysUp.Clear();
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationPause", paused);
		}

		public static void Quit() {
			foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// Holds the Horizontal axis at a value from -1 to 1
		public static void Steer(float value) { Input.horizontal = Mathf.Clamp(value, -1, 1); }

		// Lets a key go: GetKeyUp is true for it in the next frame
		public static void ReleaseKey(KeyCode key) { Input.keysUp.Add(key); }

		// Runs an action after a time on the unscaled clock, in the frame loop
		internal static void After(float seconds, Action action) {
			later.Add(new Pending { due = Time.unscaledTime + seconds, action = action });
		}

		internal static void Schedule(MonoBehaviour target, string method, float due) {
			invokes.Add(new Pending { target = target, method = method, due = due });
		}

		internal static void Unschedule(MonoBehaviour target) { invokes.RemoveAll(p => p.target == target); }

		// A component added or instantiated after the scene has started awakes at once
		internal static void Wake(GameObject go) {
			if (!loaded || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
				if (!b.awoken) {
					Awake(b);
					Call(b, "OnEnable", null);
				}
		}

		static IEnumerable<MonoBehaviour> Behaviours() {
			return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
		}

		static void Awake(MonoBehaviour b) {
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake", null);
		}

		static void Start(MonoBehaviour b) {
			if (b.started || !b.gameObject.activeInHierarchy) return;
			b.started = true;
			Call(b, "Start", null);
		}

		// Calls a method by name whatever its access, with the value when the method takes one; a failure is
		// logged and the game goes on, as in Unity
		internal static bool Call(Component target, string name, object value) {
			if (target is Behaviour b && (!b.enabled || !target.gameObject.activeInHierarchy) && name != "Awake") return false;
			MethodInfo method = Find(target.GetType(), name);
			if (method == null) return false;
			ParameterInfo[] parameters = method.GetParameters();
			var args = new object[parameters.Length];
			try {
				for (int i = 0; i < args.Length; i++)
					args[i] = i == 0 && value != null ? Convert.ChangeType(value, parameters[0].ParameterType, CultureInfo.InvariantCulture)
						: parameters[i].HasDefaultValue ? parameters[i].DefaultValue : throw new ArgumentException("a value is missing");
				method.Invoke(target, args);
			} catch (Exception e) {
				Exception cause = e is TargetInvocationException ? e.InnerException : e;
				Debug.LogError(name + ": " + cause.GetType().Name + ": " + cause.Message);
			}
			return true;
		}

		static MethodInfo Find(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name);
			return methods[(type, name)] = found;
		}
	}
}
