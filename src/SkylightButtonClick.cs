/*
 * Stores this button's configured index as GameManager's selected skylight.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class SkylightButtonClick : MonoBehaviour {
	public int index;

	public void ChooseThisIndex() {
		GameManager.Instance.IndexSkylightGM = index;
	}
}
