using System.Collections.Generic;
using UnityEngine;

namespace VelnoLia.SimpleTween {
	public delegate void Callback();
	public delegate void ValueCallback(float value);

	// Moves a value over a time, frame by frame on unscaled time (menus fade while the game is paused), then calls
	// back. A target has one tween at a time: a new one replaces the one before.
	public class Tween : MonoBehaviour {

		private class Item {
			public object target;
			public float from, to, time, elapsed;
			public ValueCallback update;
			public Callback callback;
		}

		private static Tween runner;
		private List<Item> items = new List<Item>();

		public static void Value(object target, float from, float to, float time, ValueCallback update, Callback callback) {
			if (!runner)
				runner = new GameObject("SimpleTween").AddComponent<Tween>();
			Stop(target);
			runner.items.Add(new Item { target = target, from = from, to = to, time = time, update = update, callback = callback });
		}

		public static void Stop(object target) {
			if (runner)
				runner.items.RemoveAll(item => item.target == target);
		}

		void Update() {
			foreach (Item item in items.ToArray()) {
				if (!items.Contains(item)) continue;

				item.elapsed += Time.unscaledDeltaTime;
				float t = item.time > 0 ? Mathf.Clamp01(item.elapsed / item.time) : 1;
				item.update(Mathf.Lerp(item.from, item.to, t));
				if (t >= 1) {
					items.Remove(item);
					if (item.callback != null)
						item.callback();
				}
			}
		}
	}
}
