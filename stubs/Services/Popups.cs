// Stand-in for the Ultimate Mobile native popups and sharing, the iOS popups and the Facebook share: each prints what
// it shows.
using System;
using UnityEngine;

public enum MNDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeMessage {
	public MobileNativeMessage(string title, string message) { Console.WriteLine("[popup] " + title + ": " + message); }
}

public class MobileNativeRateUs {
	// The player's answer to the rate popup; a test may set it
	public static MNDialogResult Answer = MNDialogResult.REMIND;

	public event Action<MNDialogResult> OnComplete;

	private string title, message;

	public MobileNativeRateUs(string title, string message) { this.title = title; this.message = message; }

	public void SetAppleId(string appleId) { }
	public void SetAndroidAppUrl(string url) { }

	public void Start() {
		Console.WriteLine("[rate popup] " + title + " " + message + " -> " + Answer);
		OnComplete?.Invoke(Answer);
	}
}

public static class IOSNativePopUpManager {
	public static void showMessage(string title, string message) { Console.WriteLine("[popup] " + title + ": " + message); }
}

public static class UM_ShareUtility {
	public static void TwitterShare(string status, Texture2D texture) { Console.WriteLine("[twitter] shares: " + status); }
}

public class FacebookController : MonoBehaviour {
	public void FBShareButtonClick() { Console.WriteLine("[facebook] shares the game"); }
}
