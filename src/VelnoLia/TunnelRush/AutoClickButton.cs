using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush {
	// A headset button: a gaze that rests on it clicks it after a delay
	public class AutoClickButton : MonoBehaviour {

		public float delay = 1.5f;

		private float gazeTime = -1;	// Below 0 while nothing gazes at the button

		// Pointer enter
		public void Active() {
			gazeTime = 0;
		}

		// Pointer exit
		public void DeActive() {
			gazeTime = -1;
		}

		void Update() {
			if (gazeTime < 0) return;

			gazeTime += Time.unscaledDeltaTime;
			if (gazeTime >= delay) {
				gazeTime = -1;
				GetComponent<Button>().onClick.Invoke();
			}
		}
	}
}
