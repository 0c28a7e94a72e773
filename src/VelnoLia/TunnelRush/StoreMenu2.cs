/*
 * Hides the buy button of each product already owned, reading GameManager's flags every time the
 * store is shown, before its fade-in begins; Pro, No Ads, Skylight and the first two theme packs
 * have buttons.
 */
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	// The store screen: a buy button for each product that isn't owned yet
	public class StoreMenu2 : MenuScreen {

		public GameObject ButtonBuyPro;
		public GameObject ButtonBuyNoAds;
		public GameObject ButtonBuySkylight;
		public GameObject ButtonBuyTheme1;
		public GameObject ButtonBuyTheme2;

		public override void Show(float fade, TransitionDirection direction, Callback callback) {
			// The refresh comes before base.Show, so the buttons are right from the first faded
			// frame.
			ReloadData();
			base.Show(fade, direction, callback);
		}

		public void ReloadData() {
			GameManager game = GameManager.Instance;
			ButtonBuyPro.SetActive(!game.isPro);
			ButtonBuyNoAds.SetActive(!game.isNoAds);
			ButtonBuySkylight.SetActive(!game.isUnlockSkylight);
			ButtonBuyTheme1.SetActive(!game.isUnlockTheme1);
			ButtonBuyTheme2.SetActive(!game.isUnlockTheme2);
		}
	}
}
