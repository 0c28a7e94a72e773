using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	// The menus of one display: the screens with the way back, the fader, the flash, messages and the HUD
	public class MenuSystem : MonoBehaviour {

		public MenuScreen[] screens;
		public Image fader;
		public Image flash;
		public Text message;
		public HUD HUD;

		[Tooltip("How long a message stays on view")]
		public float messageTime = 2;

		private MenuScreen current;
		private Stack<MenuScreen> history = new Stack<MenuScreen>();

		// Hides the screen on view and shows the named one, remembering the way back
		public void ShowScreen(string name, float fade = 0.5f) {
			if (current != null) {
				current.Hide(fade, TransitionDirection.Forward, null);
				history.Push(current);
			}
			current = GetScreen(name);
			current.Show(fade, TransitionDirection.Forward, null);
		}

		public void GoBack(float fade) {
			if (current != null)
				current.Hide(fade, TransitionDirection.Back, null);
			current = history.Count > 0 ? history.Pop() : null;
			if (current != null)
				current.Show(fade, TransitionDirection.Back, null);
		}

		public void ExitAll(float fade) {
			for (int i = 0; i < screens.Length; ++i)
				if (screens[i].gameObject.activeSelf)
					screens[i].Hide(fade, TransitionDirection.Back, null);
			current = null;
			history.Clear();
		}

		// Overlays (the pause menu) come and go without touching the way back
		public void ShowScreenSimple(string name, float fade) {
			GetScreen(name).Show(fade, TransitionDirection.Forward, null);
		}

		public void HideScreenSimple(string name, float fade) {
			GetScreen(name).Hide(fade, TransitionDirection.Back, null);
		}

		// The fader covers the screen, then calls back
		public void ScreenFaderFadeIn(float time, Callback callback) {
			Fade(fader, 1, time, callback);
		}

		public void ScreenFaderFadeOut(float time) {
			Fade(fader, 0, time, null);
		}

		public void FlashScreen(float time) {
			Color color = flash.color;
			color.a = 1;
			flash.color = color;
			Fade(flash, 0, time, null);
		}

		public void ShowMessage(string msg) {
			message.text = msg;
			message.color = Color.white;
			Fade(message, 0, messageTime, null);
		}

		private MenuScreen GetScreen(string name) {
			return System.Array.Find(screens, screen => screen.gameObject.name == name);
		}

		// Fades a graphic to an alpha; one faded out leaves the screen
		private void Fade(Graphic graphic, float alpha, float time, Callback callback) {
			graphic.gameObject.SetActive(true);
			Tween.Value(graphic, graphic.color.a, alpha, time, value => {
				Color color = graphic.color;
				color.a = value;
				graphic.color = color;
			}, () => {
				if (alpha == 0)
					graphic.gameObject.SetActive(false);
				if (callback != null)
					callback();
			});
		}
	}
}

namespace VelnoLia.TunnelRush.Messages { }
