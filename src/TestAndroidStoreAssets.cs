using System.Collections.Generic;
using Soomla;
using Soomla.Store;

/// <summary>
/// Supplies the store's asset definition: version 0, no currencies or currency packs, three
/// lifetime goods keyed by Android test product IDs, and one category grouping those IDs. The goods
/// are static instances shared with TestAndroidStore, which buys them by item ID. Each call to
/// GetGoods or GetCategories returns a new array holding the same instances.
/// </summary>
public class TestAndroidStoreAssets : IStoreAssets {
	
	public int GetVersion() {
		return 0;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[] {};
	}
	
	public VirtualGood[] GetGoods() {
		return new VirtualGood[] {ANDROID_TEST_PURCHASED_LTVG, ANDROID_TEST_CANCELED_LTVG, ANDROID_TEST_ITEMUNAVAILABLE_LTVG};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {};
	}

	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] {GENERAL_CATEGORY};
	}

	/** STATIC DEFINITIONS **/

	/* Product IDs */
	public const string ANDROID_TEST_PURCHASED_ID 							= "android.test.purchased";
	public const string ANDROID_TEST_CANCELED_ID 							= "android.test.canceled";
	public const string ANDROID_TEST_ITEMUNAVAILABLE_ID 					= "android.test.item_unavailable";

		
	/** Static Final Members **/
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
		"General", new List<string>{ANDROID_TEST_PURCHASED_ID, ANDROID_TEST_CANCELED_ID, ANDROID_TEST_ITEMUNAVAILABLE_ID});

	/// <summary>
	/// Each good uses its product ID both as its item ID and as the market product ID given to
	/// PurchaseWithMarket, together with a price.
	/// </summary>
	public static VirtualGood ANDROID_TEST_PURCHASED_LTVG = new LifetimeVG(
		"Android Test Purchased", 																										// name
		"Testing the purchasing of an item with Android", 														// description
		ANDROID_TEST_PURCHASED_ID, 																											// product id
		new PurchaseWithMarket(ANDROID_TEST_PURCHASED_ID, 0.11));												// purchase type

	public static VirtualGood ANDROID_TEST_CANCELED_LTVG = new LifetimeVG(
		"Android Test Canceled", 																											// name
		"Testing the cancelling of an item purchase with Android", 										// description
		ANDROID_TEST_CANCELED_ID, 																											// product id
		new PurchaseWithMarket(ANDROID_TEST_CANCELED_ID, 0.22));												// purchase type

	public static VirtualGood ANDROID_TEST_ITEMUNAVAILABLE_LTVG = new LifetimeVG(
		"Android Test Item Unavailable", 																											// name
		"Testing the purchasing of an unavailable item with Android", 														// description
		ANDROID_TEST_ITEMUNAVAILABLE_ID, 																											// product id
		new PurchaseWithMarket(ANDROID_TEST_ITEMUNAVAILABLE_ID, 0.33));												// purchase type
}
