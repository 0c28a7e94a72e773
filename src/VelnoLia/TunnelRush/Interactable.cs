using UnityEngine;

namespace VelnoLia.TunnelRush {
	public class Interactable : MonoBehaviour {

		// Called by the player when it flies into this pickup. The pickup leaves the tunnel, so it can't be
		// taken twice
		public void OnCollected() {
			gameObject.SetActive(false);
		}
	}
}
