/*
 * Test component for in-app purchases through the Soomla store library. Start subscribes logging
 * handlers to the store events and then initializes the store with TestAndroidStoreAssets. Three
 * public methods each try to buy one of that asset set's test goods. Subscribing before Initialize
 * lets the handlers see events raised during initialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class TestAndroidStore : MonoBehaviour {
	void Start () {
		StoreEvents.OnBillingNotSupported 			+= OnBillingNotSupported;
		StoreEvents.OnGoodBalanceChanged 			+= OnGoodBalanceChanged;
		StoreEvents.OnItemPurchased 					+= OnItemPurchased;
		StoreEvents.OnItemPurchaseStarted 		+= OnItemPurchaseStarted;
		StoreEvents.OnMarketPurchase 					+= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchaseStarted 	+= OnMarketPurchaseStarted;
		StoreEvents.OnUnexpectedStoreError 		+= OnUnexpectedStoreError; 

		
		SoomlaStore.Initialize(new TestAndroidStoreAssets());
	}

	private void OnMarketPurchaseStarted(PurchasableVirtualItem pvi) {
		Debug.Log("OnMarketPurchaseStarted");
	}
	
	private void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
		Debug.Log("OnMarketPurchaseCancelled");
	}
	
	private void OnMarketPurchase (PurchasableVirtualItem pvi, string payload,
	                               Dictionary<string, string> extra) {
		Debug.Log("OnMarketPurchase: " + payload);
	}
	
	private void OnItemPurchaseStarted(PurchasableVirtualItem pvi) {
		Debug.Log("OnItemPurchaseStarted");
	}
	
	private void OnItemPurchased(PurchasableVirtualItem pvi, string payload) {
		Debug.Log("OnItemPurchased: " + payload);
	}
	
	private void OnUnexpectedStoreError(int errorCode) {
		// Store errors carry only a numeric code, which is logged through SoomlaUtils.
		SoomlaUtils.LogError("FlowPlayStore", "error with code: " + errorCode);
	}
	
	private void OnBillingNotSupported() {
		Debug.Log("OnBillingNotSupported");
	}
	
	private void OnGoodBalanceChanged(VirtualGood vg, int balance, int added) {
		Debug.Log("OnGoodBalanceChanged");
	}
	
	public void BuyAndroidTestPurchased() {
		BuyItem(TestAndroidStoreAssets.ANDROID_TEST_PURCHASED_LTVG);
	}

	public void BuyAndroidTestCanceled() {
		BuyItem(TestAndroidStoreAssets.ANDROID_TEST_CANCELED_LTVG);
	}
	
	public void BuyAndroidTestItemUnavailable() {
		BuyItem(TestAndroidStoreAssets.ANDROID_TEST_ITEMUNAVAILABLE_LTVG);
	}
	
	/// <summary>
	/// Buys by item ID; any exception from the store is logged as an error instead of reaching the
	/// caller.
	/// </summary>
	private void BuyItem(VirtualGood vg) {
		Debug.Log("SOOMLA/UNITY wants to buy: " + vg.Name);
		try {
			StoreInventory.BuyItem(vg.ItemId);
		} catch (Exception e) {
			Debug.LogError("SOOMLA/UNITY " + e.Message);
		}
	}
	
}
