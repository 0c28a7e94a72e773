/*
 * Settings screen with five tabs: 0 is the default theme, 1 to 3 are the theme packs and 4 is the
 * skylight. Each tab pairs a button in Tabs with a panel in TabContents. Opening the screen
 * selects the tab of the saved theme group. A theme tab switches ThemeManager to its group only
 * when that pack is unlocked (or, for packs 1 and 3, still has trials left); otherwise it shows
 * the tab's buy button. Leaving the screen applies the skylight and theme toggles, saves the theme
 * selection and asks GameManager to reload the theme status.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush {
	public class SettingMenu : MenuScreen {

		static bool isFirst = true;

		public GameObject[] Tabs;
		public GameObject[] TabContents;
		public GameObject ButtonBuyTheme1;
		public GameObject ButtonBuyTheme2;
		public GameObject ButtonBuyTheme3;
		public GameObject[] ButtonBuySkylight;

		public Color colorActive;

		/// <summary>
		/// Loads the data before the base transition, so the screen appears already showing the
		/// saved tab.
		/// </summary>
		public override void Show (float fade, TransitionDirection direction , SimpleTween.Callback callback) {
			LoadData();

			base.Show (fade,direction, callback);
		}

		public void LoadData() {
			if(GameManager.Instance.IndexThemeTypeChooseGM == 0) {
				TabDefaultClick();
			} else if(GameManager.Instance.IndexThemeTypeChooseGM == 1) {
				TabTheme1Click();
			} else if(GameManager.Instance.IndexThemeTypeChooseGM == 2) {
				TabTheme2Click();
			} else if(GameManager.Instance.IndexThemeTypeChooseGM == 3) {
				TabTheme3Click();
			}

			// Skylight buy buttons are hidden once the skylight is unlocked and shown otherwise.
			if(GameManager.Instance.isUnlockSkylight) {
				for(int i = 0; i < ButtonBuySkylight.Length; i++) {
					ButtonBuySkylight[i].SetActive(false);
				}
			} else {
				for(int i = 0; i < ButtonBuySkylight.Length; i++) {
					ButtonBuySkylight[i].SetActive(true);
				}
			}
		}

		/// <summary>
		/// Order matters: GetIndexFromToogle runs before SaveData, so toggles forced on by the
		/// all-off fallback are the ones that get saved. SaveData runs before LoadDataStatusTheme,
		/// so GameManager reads the new group.
		/// </summary>
		public void ExitSetting() {
			SoundManager.PlaySfx("ButtonPress");
			GameManager.MenuSystem.GoBack(.5f);
			SkylightManager.instance.GetIndexFromToogle();
			ThemeManager.instance.GetIndexFromToogle();
			ThemeManager.instance.SaveData();
			GameManager.Instance.LoadDataStatusTheme(GameManager.Instance.IndexThemeTypeChooseGM, true);
		}

		public void TabDefaultClick() {
			hideAllContent();
			hideAllHightlight();
			TabContents[0].SetActive(true);
			Tabs[0].GetComponent<Image>().color = colorActive;

			ThemeManager.instance.ChooseThemeDefault();
		}

		public void TabTheme1Click() {
			hideAllContent();
			hideAllHightlight();
			TabContents[1].SetActive(true);
			Tabs[1].GetComponent<Image>().color = colorActive;

			// Theme 1 counts as available when it is owned or while trials remain; if it is not,
			// ThemeManager keeps its previous group.
			if(GameManager.Instance.isUnlockTheme1 || GameManager.Instance.numberTrialTheme1 > 0) {
				ThemeManager.instance.ChooseTheme1();
				ButtonBuyTheme1.SetActive(false);
			} else {
				ButtonBuyTheme1.SetActive(true);
			}
		}

		public void TabTheme2Click() {
			hideAllContent();
			hideAllHightlight();
			TabContents[2].SetActive(true);
			Tabs[2].GetComponent<Image>().color = colorActive;

			// Theme 2 has no trial check, only the unlock flag.
			if(GameManager.Instance.isUnlockTheme2) {
				ThemeManager.instance.ChooseTheme2();
				ButtonBuyTheme2.SetActive(false);
			} else {
				ButtonBuyTheme2.SetActive(true);
			}
		}

		public void TabTheme3Click() {
			hideAllContent();
			hideAllHightlight();
			TabContents[3].SetActive(true);
			Tabs[3].GetComponent<Image>().color = colorActive;

			if(GameManager.Instance.isUnlockTheme3 || GameManager.Instance.numberTrialTheme3 > 0) {
				ThemeManager.instance.ChooseTheme3();
				ButtonBuyTheme3.SetActive(false);
			} else {
				ButtonBuyTheme3.SetActive(true);
			}
		}

		public void TabSkylightClick() {
			Debug.Log("TabSkylightClick");
			hideAllContent();
			hideAllHightlight();
			TabContents[4].SetActive(true);
			Tabs[4].GetComponent<Image>().color = colorActive;

			// Same visibility rule as in LoadData.
			if(GameManager.Instance.isUnlockSkylight) {

				for(int i = 0; i < ButtonBuySkylight.Length; i++) {
					ButtonBuySkylight[i].SetActive(false);
				}
			} else {
				for(int i = 0; i < ButtonBuySkylight.Length; i++) {
					ButtonBuySkylight[i].SetActive(true);
				}
			}
		}

		/// <summary>
		/// This and hideAllHightlight reset every tab before one is activated, so one panel shows
		/// and one tab is tinted.
		/// </summary>
		private void hideAllContent() {
			for(int i = 0; i< TabContents.Length; i++) {
				TabContents[i].SetActive(false);
			}
		}

		private void hideAllHightlight() {
			for(int i = 0; i< Tabs.Length; i++) {
				Tabs[i].GetComponent<Image>().color = Color.white;
			}
		}

		/// <summary>
		/// Every unlock button ends at GameManager.GoStore; none of them purchases directly.
		/// </summary>
		public void UnlockTheme1Click() {
			Debug.Log("UnlockTheme1Click");
			SoundManager.PlaySfx("ButtonPress");
			GameManager.Instance.GoStore();
		}

		public void UnlockTheme2Click() {
			Debug.Log("UnlockTheme2Click");
			SoundManager.PlaySfx("ButtonPress");
			GameManager.Instance.GoStore();
		}

		public void UnlockTheme3Click() {
			Debug.Log("UnlockTheme3Click");
			SoundManager.PlaySfx("ButtonPress");
			GameManager.Instance.GoStore();
		}

		public void UnlockSkylightClick() {
			Debug.Log("UnlockSkylightClick");
			SoundManager.PlaySfx("ButtonPress");
			GameManager.Instance.GoStore();
		}

		protected void OnEnable() {
			// Clears the static flag on the first enable of any SettingMenu, and it stays false
			// for the rest of the run.
			if(isFirst) {
				isFirst = false;
			}
		}
	}
}
