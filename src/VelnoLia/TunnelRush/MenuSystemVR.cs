namespace VelnoLia.TunnelRush {
	// The headset's menus: the same screens, fader, flash and messages as the flat menus, with its own HUD
	public class MenuSystemVR : MenuSystem {

		public void HideHUD() {
			HUD.Hide();
		}

		public void OnNewRecordHUD() {
			HUD.OnNewRecord();
		}
	}
}
