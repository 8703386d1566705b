// Stand-in for the Soomla store (Soomla, Soomla.Store), a billing service that is not rebuilt: the
// store takes the assets given to Initialize and raises StoreEvents; balances start at 0; a market
// purchase answers unpaid (cancelled) unless a test's own call makes it pay or fail with an error.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaUtils
    {
        public static void LogError(string tag, string message)
        {
            Debug.LogError(tag + ": " + message);
        }
    }

    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class VirtualCurrency
    {
    }

    public class VirtualCurrencyPack
    {
    }

    public abstract class PurchasableVirtualItem
    {
        protected PurchasableVirtualItem(string name, string itemId)
        {
            Name = name;
            ItemId = itemId;
        }

        public string Name { get; private set; }
        public string ItemId { get; private set; }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string itemId) : base(name, itemId)
        {
        }
    }

    /// <summary>
    /// A good owned once bought; description and purchase type are not kept.
    /// </summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, itemId)
        {
        }
    }

    public class VirtualCategory
    {
        /// <summary>
        /// The name and item ids are dropped in this stub, whereas the real VirtualCategory keeps
        /// both.
        /// </summary>
        public VirtualCategory(string name, List<string> goodItemIds)
        {
        }
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        /// <summary>
        /// The product id and price are dropped in this stub, whereas the real PurchaseWithMarket
        /// keeps them as its market item.
        /// </summary>
        public PurchaseWithMarket(string productId, double price)
        {
        }
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("Virtual item was not found when searching with itemId=" + itemId)
        {
        }
    }

    public static class StoreEvents
    {
        public static Action OnBillingNotSupported;
        public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static Action<int> OnUnexpectedStoreError;

        internal static void Reset()
        {
            OnBillingNotSupported = null;
            OnGoodBalanceChanged = null;
            OnItemPurchased = null;
            OnItemPurchaseStarted = null;
            OnMarketPurchase = null;
            OnMarketPurchaseCancelled = null;
            OnMarketPurchaseStarted = null;
            OnUnexpectedStoreError = null;
        }

        /// <summary>
        /// Runs the market purchase: unpaid answers cancelled; paid raises the purchase and balance
        /// events after the balance is set; a failure raises the store error with its code.
        /// </summary>
        internal static void RaisePurchase(VirtualGood good, string payload, int? errorCode, bool paid)
        {
            Raise(OnItemPurchaseStarted, good);
            Raise(OnMarketPurchaseStarted, good);
            if (errorCode != null)
            {
                if (OnUnexpectedStoreError != null) OnUnexpectedStoreError(errorCode.Value);
            }
            else if (!paid)
            {
                Raise(OnMarketPurchaseCancelled, good);
            }
            else
            {
                if (OnMarketPurchase != null) OnMarketPurchase(good, payload, new Dictionary<string, string>());
                if (OnItemPurchased != null) OnItemPurchased(good, payload);
                if (OnGoodBalanceChanged != null) OnGoodBalanceChanged(good, 1, 1);
            }
        }

        private static void Raise(Action<PurchasableVirtualItem> handler, PurchasableVirtualItem item)
        {
            if (handler != null)
            {
                handler(item);
            }
        }
    }

    public static class SoomlaStore
    {
        private static IStoreAssets _assets;
        private static bool _payNext;
        private static int? _failNextWith;
        /// <summary>
        /// Balances live only in memory in this stub, whereas the real store keeps them in device
        /// storage between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();

        public static bool Initialize(IStoreAssets storeAssets)
        {
            _assets = storeAssets;
            return true;
        }

        /// <summary>
        /// Stand-in only, for a test's own call: the next market purchase is paid.
        /// </summary>
        public static void PayNextPurchase()
        {
            _payNext = true;
        }

        /// <summary>
        /// Stand-in only, for a test's own call: the next market purchase fails with this store error.
        /// </summary>
        public static void FailNextPurchase(int errorCode)
        {
            _failNextWith = errorCode;
        }

        internal static VirtualGood FindGood(string itemId)
        {
            var good = _assets == null ? null : _assets.GetGoods().FirstOrDefault(g => g.ItemId == itemId);
            if (good == null)
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            return good;
        }

        internal static void Purchase(VirtualGood good, string payload)
        {
            bool paid = _payNext;
            int? errorCode = _failNextWith;
            _payNext = false;
            _failNextWith = null;
            if (paid && errorCode == null)
            {
                Balances[good.ItemId] = 1;
            }
            StoreEvents.RaisePurchase(good, payload, errorCode, paid);
        }

        internal static void Reset()
        {
            _assets = null;
            _payNext = false;
            _failNextWith = null;
            Balances.Clear();
            StoreEvents.Reset();
        }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId, string payload = "")
        {
            // The whole purchase and all its events finish inside this call in this stub, whereas
            // the real store answers later through the platform's billing flow.
            SoomlaStore.Purchase(SoomlaStore.FindGood(itemId), payload);
        }

        public static int GetItemBalance(string itemId)
        {
            int balance;
            SoomlaStore.FindGood(itemId);
            return SoomlaStore.Balances.TryGetValue(itemId, out balance) ? balance : 0;
        }
    }
}
