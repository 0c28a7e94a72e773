using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush {
	// The distance flown during a run, and a mark when the record is broken
	public class HUD : MonoBehaviour {

		public Text distanceText;
		public GameObject newRecord;

		public void Show() {
			newRecord.SetActive(false);
			gameObject.SetActive(true);
		}

		public void Hide() {
			gameObject.SetActive(false);
		}

		public void OnNewRecord() {
			newRecord.SetActive(true);
		}

		void Update() {
			distanceText.text = Mathf.RoundToInt(GameManager.LevelManager.TotalDistance) + " m";
		}
	}
}
