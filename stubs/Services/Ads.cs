// Stand-in for the AdMob interstitials and the Unity Ads rewarded videos: each prints the ad it shows.
using System;
using UnityEngine;

public class AdmobController {
	private static AdmobController instance;
	private bool loaded;

	public static AdmobController Instance() {
		if (instance == null) instance = new AdmobController();
		return instance;
	}

	public void LoadFullAd(Action onLoaded, Action onFailed) {
		loaded = true;
		onLoaded?.Invoke();
	}

	// Shows the loaded interstitial and loads the next
	public void ShowFullAd() {
		if (!loaded) return;
		Console.WriteLine("[admob] interstitial shown");
		LoadFullAd(null, null);
	}
}

namespace UnityEngine.Advertisements {
	public static class UnityAdsHelper {
		public static bool IsReady(string zone) { return true; }

		// The video plays for a few seconds, then calls back from the frame loop
		public static void ShowAd(string zone, Action onFinished) {
			Console.WriteLine("[unity ads] video " + zone + " playing");
			EngineLoop.After(3, () => {
				Console.WriteLine("[unity ads] video " + zone + " finished");
				onFinished?.Invoke();
			});
		}
	}
}
