// Stand-in for the Ultimate Mobile billing plug-in and the iOS StoreKit types. The store answers unpaid: nothing is
// owned and every purchase fails, unless a test's own call marks a product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

// One instance of T in the scene, made when first asked for
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new() {
	private static T _instance;

	public static T instance {
		get {
			if (!_instance) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return _instance;
		}
	}
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager> {
	public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

	private HashSet<string> paid = new HashSet<string>();
	private HashSet<string> owned = new HashSet<string>();

	public bool IsInited { get; private set; }

	public void Init() {
		IsInited = true;
		OnBillingConnectFinishedAction?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
	}

	public bool IsProductPurchased(string id) { return owned.Contains(id); }

	// For tests only: the store takes the payment for this product when it is bought
	public void MarkPaid(string id) { paid.Add(id); }

	public void Purchase(string id) {
		bool success = paid.Contains(id);
		if (success) owned.Add(id);
		Console.WriteLine("[store] purchase of " + id + (success ? " paid" : " not paid"));
		OnPurchaseFlowFinishedAction?.Invoke(new UM_PurchaseResult { isSuccess = success, product = new UM_InAppProduct { id = id } });
	}
}

public class UM_BillingConnectionResult {
	public bool isSuccess;
}

public class UM_InAppProduct {
	public string id;
}

public class UM_PurchaseResult {
	public bool isSuccess;
	public UM_InAppProduct product;
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitError {
	public int Code;
	public string Description;
}

public class IOSStoreKitResult {
	public string ProductIdentifier;
	public InAppPurchaseState State;
	public IOSStoreKitError Error;
}

public class IOSStoreKitRestoreResult {
	public bool IsSucceeded;
	public IOSStoreKitError Error;
}

// StoreKit answers only on a device; a test raises its answers here
public static class IOSInAppPurchaseManager {
	public static event Action<IOSStoreKitResult> OnTransactionComplete;
	public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

	public static void RaiseTransaction(IOSStoreKitResult result) { OnTransactionComplete?.Invoke(result); }
	public static void RaiseRestore(IOSStoreKitRestoreResult result) { OnRestoreComplete?.Invoke(result); }
}
