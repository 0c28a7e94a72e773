// Stand-in for the Unity engine's UI, events and headset (XR) switch: nothing is drawn, the widgets keep their values and
// fire their events, the headset switch prints when it turns.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		private List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Behaviour {
		public UnityEvent onValueChanged = new UnityEvent();
		private bool on;

		// A change fires onValueChanged
		public bool isOn {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				onValueChanged.Invoke();
			}
		}
	}
}

namespace UnityEngine.XR {
	// The headset switch: prints when the headset turns on or off
	public static class XRSettings {
		private static bool on;

		public static bool enabled {
			get { return on; }
			set {
				if (on != value) System.Console.WriteLine("[headset] " + (value ? "on" : "off"));
				on = value;
			}
		}
	}
}
