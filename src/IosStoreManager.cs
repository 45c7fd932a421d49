/*
 * Mirrors the public shape of AndroidStoreManager, with the same delegate signatures and static
 * events plus the DoPurchase and RestorePurchases entry points, so store code can treat both
 * managers alike.
 */
using UnityEngine;

public class IosStoreManager : MonoBehaviour 
{	
	
	//Events
	public delegate void IapPurchaseAction( string iap );
	public static event IapPurchaseAction OnIapPurchaseFail;
	public static event IapPurchaseAction OnIapPurchaseSuccess;
	public static event IapPurchaseAction OnIapPurchaseDeffered;

	public delegate void IapRestoreAction(  );
	public static event IapRestoreAction OnIapPurchaseRestoreSuccess;
	public static event IapRestoreAction OnIapPurchaseRestoreFail;

	public delegate void IapStoreAction (string iap, string label );
	public static event IapStoreAction OnStoreProductLoaded;
	
	
	void Start() {
	}
	
	
	void OnEnable() {
		
	}
	
	
	void OnDisable() {
		
	}
	
	
	public void DoPurchase( string productId ) {
		
	}
	
	
	/// <summary>
	/// StoreProxy.RestorePurchases forwards to this method.
	/// </summary>
	public void RestorePurchases() {
		
	}
}
