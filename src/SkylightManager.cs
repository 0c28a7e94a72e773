/*
 * Applies a skybox material chosen by index, reading the choice from a row of UI toggles. Awake
 * publishes the scene's instance through the static field.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;

public class SkylightManager : MonoBehaviour {
	public static SkylightManager instance;

	public Toggle[] tooglesSkylight;
	private int IndexChoose;
	
	public Material[] SkyLights;

	protected void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// The index must be within SkyLights.
	/// </summary>
	public void SetSkylightWithIndex(int index) {

		SetSkyLight(SkyLights[index]);

		IndexChoose = index;
	}

	public void SetSkyLight(Material skylight) {
		RenderSettings.skybox = skylight;
	}

	/// <summary>
	/// Applies every toggle that is on, in array order, so the last one on wins; with none on, the
	/// skybox stays unchanged.
	/// </summary>
	public void GetIndexFromToogle() {
		for(int i = 0; i < tooglesSkylight.Length; i++) {
			if(tooglesSkylight[i].isOn) {
				SetSkylightWithIndex(i);
			}
		}
	}
}
