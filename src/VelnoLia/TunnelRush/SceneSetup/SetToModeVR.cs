/*
 * Turns XR on and activates the headset rig, or turns XR off and activates the flat rig, then
 * calls back at once. The scene starts with only the flat rig active.
 */
using UnityEngine;
using UnityEngine.XR;

namespace VelnoLia.TunnelRush.SceneSetup {
	// Swaps the flat camera and menus for the headset rig and back
	public class SetToModeVR : MonoBehaviour {

		public delegate void NormalDelegate();

		public GameObject normalRig;
		public GameObject vrRig;

		private static SetToModeVR instance;

		public static SetToModeVR Instance() {
			// Found by search on first use, then cached.
			if (!instance)
				instance = FindObjectOfType<SetToModeVR>();
			return instance;
		}

		public void SwitchToVR(NormalDelegate callback) {
			XRSettings.enabled = true;
			normalRig.SetActive(false);
			vrRig.SetActive(true);
			callback();
		}

		public void SwitchToNormal(NormalDelegate callback) {
			XRSettings.enabled = false;
			vrRig.SetActive(false);
			normalRig.SetActive(true);
			callback();
		}
	}
}
