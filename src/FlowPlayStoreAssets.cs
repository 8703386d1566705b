/*
 * Defines the store content given to SoomlaStore.Initialize: one lifetime good, the pro version,
 * sold through the market at 1.99 in one General category, with no currencies or packs.
 */
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// Store definition with one lifetime good: the pro version.
/// </summary>
public class FlowPlayStoreAssets : IStoreAssets {

	/// <summary>
	/// This one id serves as item, market product and category entry.
	/// </summary>
	public const string PRO_VERSION_ID = "pro_version";

	public static VirtualGood PRO_VERSION_LTVG = new LifetimeVG(
		"Pro Version",
		"Unlocks every fluid type and colour",
		PRO_VERSION_ID,
		new PurchaseWithMarket(PRO_VERSION_ID, 1.99));

	public int GetVersion() {
		return 0;
	}

	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[] {};
	}

	public VirtualGood[] GetGoods() {
		return new VirtualGood[] {PRO_VERSION_LTVG};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {};
	}

	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] {new VirtualCategory("General", new List<string>{PRO_VERSION_ID})};
	}
}
