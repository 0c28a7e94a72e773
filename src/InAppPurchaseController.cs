/*
 * A single persistent controller for in-app purchases. Instance() finds or creates it, keeps it
 * across scene loads and runs Init once, which hooks the billing-connection and iOS StoreKit
 * events and starts the purchase manager. Each buy handler either reports a product that is
 * already owned, or attaches OnPurchaseFlowFinishedAction and starts a purchase. The result
 * handler maps the product id to the matching GameManager unlock and then detaches itself. Restore
 * checks ownership of all five products, and the iOS transaction handler unlocks on the Purchased
 * or Restored states; ids are compared by exact string equality.
 */
using UnityEngine;
using VelnoLia.TunnelRush;
public class InAppPurchaseController : MonoBehaviour {
	/// <summary>
	/// Set by Instance() the first time it initialises this object; CheckRestoreAndroid uses it as
	/// its gate.
	/// </summary>
	private bool isInit;
	/// <summary>
	/// The cached singleton; Unity's overloaded bool test treats a destroyed object as missing, so
	/// Instance() rebuilds it in that case.
	/// </summary>
	static InAppPurchaseController _instance;
	/// <summary>
	/// Outcome of the most recent billing connection, written only by
	/// OnBillingConnectFinishedAction.
	/// </summary>
	private bool isInited;
	string ErrorInternet = "Please check your internet connection and try again!";
	static string IAP_GO_PRO = "Upgrade_Pro_VRTunnelRace";
	static string IAP_NO_ADS = "No_Ads_VRTunnelRace";
	static string IAP_SKYLIGHT = "Skylight_VRTunnelRace";
	static string IAP_THEME1 = "ThemePack1_VRTunnelRace";
	static string IAP_THEME2 = "ThemePack2_VRTunnelRace";

	/// <summary>
	/// Reuses an instance already in the scene if one exists, otherwise builds a new GameObject
	/// carrying this component. Init runs at most once per object because isInit is set before it
	/// is called.
	/// </summary>
	public static InAppPurchaseController Instance() {
		if(!_instance) {
			//For future, if this class is used in scene, it doesnt need to use LoadScene
			_instance = FindObjectOfType<InAppPurchaseController>();
			if(!_instance) {
				GameObject iAPControllerGO = new GameObject("InAppPurchaseController");
				iAPControllerGO.AddComponent<InAppPurchaseController>();
				_instance = iAPControllerGO.GetComponent<InAppPurchaseController>();
			}
		
			// Keeps the controller, and with it its event subscriptions, alive across scene
			// changes.
			DontDestroyOnLoad(_instance.gameObject);
			if(!_instance.isInit) {
				_instance.isInit = true;
				_instance.Init();
			}
		}
		return _instance;
	}

	void Init() {
		// Skipped entirely when the purchase manager already reports itself initialised, in which
		// case this object hooks no events.
		if(!SA_Singleton<UM_InAppPurchaseManager>.instance.IsInited) {
			Debug.Log("Init IAP");
			UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
			IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
			IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
			SA_Singleton<UM_InAppPurchaseManager>.instance.Init();
		}
	}

	private void OnBillingConnectFinishedAction (UM_BillingConnectionResult result) {
		// Detaches first so the handler fires once per subscription; the result only updates
		// isInited and the log.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
		if (result.isSuccess) {
			Debug.Log("Connected UM_InAppPurchaseManager");
			isInited = true;
		} else {
			isInited = false;
			Debug.Log("Failed to connect UM_InAppPurchaseManager");
		}
	}

	/// <summary>
	/// If the product is already owned, only the restored message is shown and no unlock is applied
	/// here. Otherwise the result handler is attached before Purchase so the outcome is caught.
	/// </summary>
	public void BuyGoProButtonClick () {
		if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_GO_PRO)) {
			new MobileNativeMessage("Purchases Restored", 
			                        "Your previously purchased products have been restored.");
		} else {
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
			SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(IAP_GO_PRO);
		}
	} 

	/// <summary>
	/// Same flow as BuyGoProButtonClick, for the no-ads product.
	/// </summary>
	public void BuyNoAdsButtonClick () {
		if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_NO_ADS)) {
			new MobileNativeMessage("Purchases Restored", 
			                        "Your previously purchased products have been restored.");
		} else {
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
			SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(IAP_NO_ADS);
		}
	}
 
	/// <summary>
	/// Same flow, for the skylight product.
	/// </summary>
	public void BuySkylightButtonClick () {
		if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_SKYLIGHT)) {
			new MobileNativeMessage("Purchases Restored", 
			                        "Your previously purchased products have been restored.");
		} else {
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
			SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(IAP_SKYLIGHT);
		}
	}

	/// <summary>
	/// Same flow, for theme pack 1.
	/// </summary>
	public void BuyTheme1ButtonClick () {
		if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_THEME1)) {
			new MobileNativeMessage("Purchases Restored", 
			                        "Your previously purchased products have been restored.");
		} else {
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
			SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(IAP_THEME1);
		}
	}

	/// <summary>
	/// Same flow, for theme pack 2.
	/// </summary>
	public void BuyTheme2ButtonClick () {
		if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_THEME2)) {
			new MobileNativeMessage("Purchases Restored", 
			                        "Your previously purchased products have been restored.");
		} else {
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
			SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(IAP_THEME2);
		}
	}

	/// <summary>
	/// Restores from ownership data: each of the five products that is owned triggers its own
	/// unlock, and one summary message reports whether any were found. Without isInit it shows a
	/// connection-error message and unlocks nothing.
	/// </summary>
	public void CheckRestoreAndroid () {
		if(isInit) {
			bool isHasPurchased = false;

			if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_GO_PRO)) {
				Debug.Log("IAP_GO_PRO IsProductPurchased");
				isHasPurchased = true;
				GameManager.Instance.ActiveUpgradePro();
			} 

			if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_NO_ADS)) {
				Debug.Log("IAP_NO_ADS IsProductPurchased");
				isHasPurchased = true;
				GameManager.Instance.ActiveNoads();
			} 

			if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_SKYLIGHT)) {
				Debug.Log("IAP SKYLIGHT IsProductPurchased");
				isHasPurchased = true;
				GameManager.Instance.ActiveBuySkylight();
			}

			if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_THEME1)) {
				Debug.Log("IAP ActiveBuyTheme1 IsProductPurchased");
				isHasPurchased = true;
				GameManager.Instance.ActiveBuyTheme1();
			}

			if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(IAP_THEME2)) {
				Debug.Log("IAP ActiveBuyTheme2 IsProductPurchased");
				isHasPurchased = true;
				GameManager.Instance.ActiveBuyTheme2();
			}

			// Example: if only the skylight and theme 2 are owned, those two unlocks run and the
			// restored message is shown once.
			if(isHasPurchased) {
				new MobileNativeMessage("Purchases Restored", 
				                        "Your previously purchased products have been restored.");
			} else {
				new MobileNativeMessage("Failed", 
				                        "There are no items available to restore at this time.");
			}
		} else {
			new MobileNativeMessage("Connection Error!", 
			                        "Please check your internet connection and try again.");
		}
	}

	/// <summary>
	/// Sends the restore button to the ownership check regardless of platform.
	/// </summary>
	public void RestoreButtonOnClick() {
		Debug.Log("RestoreButtonOnClick");
		CheckRestoreAndroid();
	} 

	/// <summary>
	/// Announces the outcome and, on success, applies the unlock whose id matches; an id that
	/// matches none of the five is announced but unlocks nothing. It detaches at the end, so the
	/// next buy click attaches it again.
	/// </summary>
	void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
		if(result.isSuccess) {
			Debug.Log("Product " + result.product.id + " purchase Success");
			new MobileNativeMessage("Thank you!", 
			                        "Product " + result.product.id + " purchase Success");
			if(result.product.id.Equals(IAP_GO_PRO)) {
				GameManager.Instance.ActiveUpgradePro();
			} else if(result.product.id.Equals(IAP_NO_ADS)) {
				GameManager.Instance.ActiveNoads();
			} else if(result.product.id.Equals(IAP_SKYLIGHT)) {
				GameManager.Instance.ActiveBuySkylight();
			} else if(result.product.id.Equals(IAP_THEME1)) {
				GameManager.Instance.ActiveBuyTheme1();
			} else if(result.product.id.Equals(IAP_THEME2)) {
				GameManager.Instance.ActiveBuyTheme2();
			}
		} else {
			Debug.Log("Product " + result.product.id + " purchase Failed");
			new MobileNativeMessage("Fail!", 
			                        "Product " + result.product.id + " purchase Failed");
		}
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
	}

	
	/// <summary>
	/// Only shows a popup; unlocking restored items is done by the Restored case in
	/// OnTransactionComplete.
	/// </summary>
	void OnRestoreComplete (IOSStoreKitRestoreResult res) {
		if(res.IsSucceeded) {
			IOSNativePopUpManager.showMessage("Success", "Restore Completed");
		} else {
			IOSNativePopUpManager.showMessage("Error: " + res.Error.Code, res.Error.Description);
		}
		
		IOSInAppPurchaseManager.OnRestoreComplete -= OnRestoreComplete;
	}


	void OnTransactionComplete (IOSStoreKitResult result) {
		
		Debug.Log ("OnTransactionComplete: " + result.ProductIdentifier);
		Debug.Log ("OnTransactionComplete: state: " + result.State);
		
		// Purchased and Restored share one branch, so a restored product unlocks exactly like a
		// new purchase. Deferred applies no unlock, and Failed only logs.
		switch(result.State) {
		case InAppPurchaseState.Purchased:
		case InAppPurchaseState.Restored:
			if(result.ProductIdentifier.Equals(IAP_GO_PRO)) {
				GameManager.Instance.ActiveUpgradePro();
			} else if(result.ProductIdentifier.Equals(IAP_NO_ADS)) {
				GameManager.Instance.ActiveNoads();
			} else if(result.ProductIdentifier.Equals(IAP_SKYLIGHT)) {
				GameManager.Instance.ActiveBuySkylight();
			} else if(result.ProductIdentifier.Equals(IAP_THEME1)) {
				GameManager.Instance.ActiveBuyTheme1();
			} else if(result.ProductIdentifier.Equals(IAP_THEME2)) {
				GameManager.Instance.ActiveBuyTheme2();
			}
			break;
		case InAppPurchaseState.Deferred:
			break;
		case InAppPurchaseState.Failed:
			Debug.Log ("Transaction failed with error, code: " + result.Error.Code);
			Debug.Log ("Transaction failed with error, description: " + result.Error.Description);
			break;
		}
		
		// A deferred or unmatched product still gets the generic state popup; only Failed shows
		// the error code and description.
		if(result.State == InAppPurchaseState.Failed) {
			IOSNativePopUpManager.showMessage("Transaction Failed", "Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Description);
		} else {
			IOSNativePopUpManager.showMessage("Store Kit Response", "product " + result.ProductIdentifier +  " state: " + result.State.ToString());
		}
		
		// Detaches after one event, matching the single subscription made in Init.
		IOSInAppPurchaseManager.OnTransactionComplete -= OnTransactionComplete;
	}
}
