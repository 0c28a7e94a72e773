/*
 * Maps a chosen theme group (0 is the default, 1 to 3 are the extra packs) and the textures
 * toggled inside it onto the tunnel textures of the level sections. SetThemeWithIndex copies saved
 * on/off flags into the four toggle rows. GetIndexFromToogle then collects the indices that are on
 * in the selected group, forcing all of them on when none are, and calls SetLevelTheme to assign
 * textures and reload materials. SaveData writes the selected group's toggles back into
 * GameManager. The Choose methods only change the group; nothing is applied until the next
 * GetIndexFromToogle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VelnoLia.TunnelRush;

public class ThemeManager : MonoBehaviour {

	public static ThemeManager instance;

	public Texture2D[] DefaultThemes;
	public Texture2D[] Themes1;
	public Texture2D[] Themes2;
	public Texture2D[] Themes3;

	public LevelSection[] levels;

	public Toggle[] toogleDefaults;
	public Toggle[] toogleTheme1;
	public Toggle[] toogleTheme2;
	public Toggle[] toogleTheme3;

	/// <summary>
	/// Positions of the toggles that are on in the selected group, rebuilt on every
	/// GetIndexFromToogle.
	/// </summary>
	List<int> indexChose;
	int indexThemeTypeChooseGM;

	protected void Awake() {
		Debug.Log("Awake");
		instance = this;
	}

	/// <summary>
	/// IndexThemeStatusGM must hold four lists, each at least as long as its toggle row.
	/// </summary>
	public void SetThemeWithIndex(int _IndexThemeTypeChooseGM, List<List<bool>> IndexThemeStatusGM) {
		indexThemeTypeChooseGM = _IndexThemeTypeChooseGM;

		for(int i = 0; i < toogleDefaults.Length; i++) {
			toogleDefaults[i].isOn = IndexThemeStatusGM[0][i];
		}

		for(int i = 0; i < toogleTheme1.Length; i++) {
			toogleTheme1[i].isOn = IndexThemeStatusGM[1][i];
		}

		for(int i = 0; i < toogleTheme2.Length; i++) {
			toogleTheme2[i].isOn = IndexThemeStatusGM[2][i];
		}

		for(int i = 0; i < toogleTheme3.Length; i++) {
			toogleTheme3[i].isOn = IndexThemeStatusGM[3][i];
		}

		GetIndexFromToogle();
	}

	public void ChooseThemeDefault() {
		indexThemeTypeChooseGM = 0;
	}

	public void ChooseTheme1() {
		indexThemeTypeChooseGM = 1;
	}

	public void ChooseTheme2() {
		indexThemeTypeChooseGM = 2;
	}

	public void ChooseTheme3() {
		indexThemeTypeChooseGM = 3;
	}

	public void GetIndexFromToogle() {
		indexChose = new List<int>();
		if(indexThemeTypeChooseGM == 0) {
			for(int i = 0; i < toogleDefaults.Length; i++) {
				if(toogleDefaults[i].isOn) {
					indexChose.Add(i);
				}
			}
			// With no toggle on, every toggle is switched on and chosen, so indexChose is
			// non-empty whenever the group has any toggles.
			if(indexChose.Count == 0) {
				for(int i = 0; i < toogleDefaults.Length; i++) {
					toogleDefaults[i].isOn = true;
					indexChose.Add(i);
				}
			}

		} else if(indexThemeTypeChooseGM == 1) {
			for(int i = 0; i < toogleTheme1.Length; i++) {
				if(toogleTheme1[i].isOn) {
					indexChose.Add(i);
				}
			}
			if(indexChose.Count == 0) {
				for(int i = 0; i < toogleTheme1.Length; i++) {
					toogleTheme1[i].isOn = true;
					indexChose.Add(i);
				}
			}

		} else if(indexThemeTypeChooseGM == 2) {
			for(int i = 0; i < toogleTheme2.Length; i++) {
				if(toogleTheme2[i].isOn) {
					indexChose.Add(i);
				}
			}
			if(indexChose.Count == 0) {
				for(int i = 0; i < toogleTheme2.Length; i++) {
					toogleTheme2[i].isOn = true;
					indexChose.Add(i);
				}
			}
		} else if(indexThemeTypeChooseGM == 3) {
			for(int i = 0; i < toogleTheme3.Length; i++) {
				if(toogleTheme3[i].isOn) {
					indexChose.Add(i);
				}
			}
			if(indexChose.Count == 0) {
				for(int i = 0; i < toogleTheme3.Length; i++) {
					toogleTheme3[i].isOn = true;
					indexChose.Add(i);
				}
			}
		}

		SetLevelTheme();
	}

	public void SaveData() {
		GameManager.Instance.IndexThemeTypeChooseGM = indexThemeTypeChooseGM;
		// Because of the branch order, any group other than 0, 1 and 3 is written to group 2's
		// list. Each loop runs over the saved list's count, so the toggle row must be at least
		// that long.
		if(GameManager.Instance.IndexThemeTypeChooseGM == 0) {
			for(int i = 0; i < GameManager.Instance.IndexThemeStatusGM[0].Count; i++) {
				GameManager.Instance.IndexThemeStatusGM[0][i] = toogleDefaults[i].isOn;
			}
		} else if(GameManager.Instance.IndexThemeTypeChooseGM == 1) {
			for(int i = 0; i < GameManager.Instance.IndexThemeStatusGM[1].Count; i++) {
				GameManager.Instance.IndexThemeStatusGM[1][i] = toogleTheme1[i].isOn;
			}
		} else if(GameManager.Instance.IndexThemeTypeChooseGM == 3) {
			for(int i = 0; i < GameManager.Instance.IndexThemeStatusGM[3].Count; i++) {
				GameManager.Instance.IndexThemeStatusGM[3][i] = toogleTheme3[i].isOn;
			}
		} else {
			for(int i = 0; i < GameManager.Instance.IndexThemeStatusGM[2].Count; i++) {
				GameManager.Instance.IndexThemeStatusGM[2][i] = toogleTheme2[i].isOn;
			}
		}
	}

	/// <summary>
	/// Needs a non-empty indexChose. It cycles through the chosen textures across levels, except
	/// that level 1 copies level 0's texture and does not advance the cursor. Example with
	/// indexChose [0,2] and four levels: the textures come out as 0, 0, 2, 0.
	/// </summary>
	public void SetLevelTheme() {
		Debug.Log("SetLevelTheme");
		int index = 0;
		for(int i = 0; i < levels.Length; i++) {
			if(indexThemeTypeChooseGM == 0) {
				levels[i].overrrideTunnelTexture = DefaultThemes[indexChose[index]];
			} else if(indexThemeTypeChooseGM == 1) {
				levels[i].overrrideTunnelTexture = Themes1[indexChose[index]];
			} else if(indexThemeTypeChooseGM == 2) {
				levels[i].overrrideTunnelTexture = Themes2[indexChose[index]];
			} else if(indexThemeTypeChooseGM == 3) {
				levels[i].overrrideTunnelTexture = Themes3[indexChose[index]];
			}
			if(i == 1) {
				levels[i].overrrideTunnelTexture = levels[0].overrrideTunnelTexture;
			} else {
				index ++;
				// Wraps the cursor back to the first chosen texture after the last one.
				if(index > indexChose.Count - 1) {
					index = 0;
				}
			}

			// Reloads each level so its new texture takes effect.
			levels[i].ReloadMaterial();
		}
	}

	public void SaveDataTheme () {
	}
}

namespace VelnoLia.TunnelRush.Theme { }
