using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// Sells the pro version through the Soomla store and answers whether pro is owned or on trial.
/// </summary>
public class FlowPlayStore : MonoBehaviour
{
	private static bool _ownsProVersion;

	private Action<FlowPlayPurchaseResponse> _purchaseResponseHandler;

	/// <summary>
	/// The trial is read at each call, so an expired trial locks at once.
	/// </summary>
	public static bool HasProVersion
	{
		get { return _ownsProVersion || TrialVersionService.HasFreeTrial; }
	}

	/// <summary>
	/// The store is initialised in Awake, so every Start can read the balance.
	/// </summary>
	private void Awake()
	{
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
		SoomlaStore.Initialize(new FlowPlayStoreAssets());
	}

	public static void RefreshHasProVersion()
	{
		_ownsProVersion = StoreInventory.GetItemBalance(FlowPlayStoreAssets.PRO_VERSION_ID) > 0;
	}

	public static void StartFreeTrial()
	{
		TrialVersionService.GiveFreeTrial();
		RefreshHasProVersion();
	}

	public void BuyFlowPlayPro(Action<FlowPlayPurchaseResponse> responseHandler)
	{
		_purchaseResponseHandler = responseHandler;
		StoreInventory.BuyItem(FlowPlayStoreAssets.PRO_VERSION_ID);
	}

	private void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		RefreshHasProVersion();
		Respond(PurchaseResponseKind.SUCCESS, string.Empty);
	}

	private void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
	{
		Respond(PurchaseResponseKind.CANCEL, string.Empty);
	}

	private void OnUnexpectedStoreError(int errorCode)
	{
		Respond(PurchaseResponseKind.ERROR, "Store error, code " + errorCode);
	}

	/// <summary>
	/// Each purchase is answered once; store events with no purchase waiting are ignored.
	/// </summary>
	private void Respond(PurchaseResponseKind kind, string message)
	{
		var handler = _purchaseResponseHandler;
		_purchaseResponseHandler = null;
		if (handler != null)
		{
			handler(new FlowPlayPurchaseResponse { ResponseKind = kind, ResponseMessage = message });
		}
	}

	public static FlowPlayStore FindInScene()
	{
		return GameObject.FindGameObjectWithTag("FlowPlayStore").GetComponent<FlowPlayStore>();
	}
}
