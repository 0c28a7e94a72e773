using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	// The direction a screen comes in from: forward when opened, back when returned to
	public enum TransitionDirection {
		Forward,
		Back
	}

	// A menu screen, named by its object; MenuSystem shows and hides it
	public class MenuScreen : MonoBehaviour {

		[Range(0, 1)]
		public float alpha;		// How far the screen has faded in

		public TransitionDirection direction;

		public virtual void Show(float fade, TransitionDirection direction, Callback callback) {
			this.direction = direction;
			gameObject.SetActive(true);
			Tween.Value(this, alpha, 1, fade, value => alpha = value, callback);
		}

		public virtual void Hide(float fade, TransitionDirection direction, Callback callback) {
			this.direction = direction;
			Tween.Value(this, alpha, 0, fade, value => alpha = value, () => {
				gameObject.SetActive(false);
				if (callback != null)
					callback();
			});
		}
	}
}
