/*
 * Bridges the Prime31 Google billing plugin to the IAP singleton. Init subscribes handlers and
 * starts billing with the public key from AppSettings. Once billing is reported supported, the
 * configured SKU list is queried, and the returned purchases and SKU details are cached here.
 * Purchase and consume results go straight to IAP's handlers. Inventory results update the cache,
 * notify IAP.OnCacheUpdated and finish any restore that was requested.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class AndroidIAPManager : Singleton<AndroidIAPManager>
{
    /// <summary>
    /// Set only by the billing-support callbacks, so it stays false until init reports back;
    /// NonSerialized keeps Unity from saving it.
    /// </summary>
    [NonSerialized]
    public bool                     IsSupported;
    
    /// <summary>
    /// Holds the last successful inventory and is null until the first one arrives, which
    /// HasPurchasedProduct treats as nothing owned.
    /// </summary>
    private List<GooglePurchase>    mPurchases;
    private List<GoogleSkuInfo>     mSkus;
    /// <summary>
    /// True from RestorePurchasedProducts until the next inventory success or failure, which clears
    /// it and reports the restore outcome.
    /// </summary>
    private bool                    mRestoring;

    public void Init()
    {
        // Listen to all events for illustration purposes
        GoogleIABManager.billingSupportedEvent              += OnBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent           += OnBillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent       += OnQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent          += OnQueryInventoryFailed;
        GoogleIABManager.purchaseSucceededEvent             += Singleton<IAP>.Instance.OnPurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent                += Singleton<IAP>.Instance.OnPurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent      += Singleton<IAP>.Instance.OnConsumeProductSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent         += Singleton<IAP>.Instance.OnConsumeProductFailedEvent;

        // Init with the app's public key.
        GoogleIAB.init(Singleton<AppSettings>.Instance.Data.GoogleIABPublicKey);
    }

    private void OnDestroy()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent         -= OnBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent      -= OnBillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent  -= OnQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent     -= OnQueryInventoryFailed;
        
        // The IAP lookup is checked for null before its handlers are detached, because they were
        // attached as methods of that instance.
        if(Singleton<IAP>.Instance != null) 
        {
            GoogleIABManager.purchaseSucceededEvent        -= Singleton<IAP>.Instance.OnPurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent           -= Singleton<IAP>.Instance.OnPurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= Singleton<IAP>.Instance.OnConsumeProductSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent    -= Singleton<IAP>.Instance.OnConsumeProductFailedEvent;
        }
    }

    private void OnBillingSupportedEvent()
    {
        Debug.Log("Billing is supported");
        IsSupported = true;
        // Inventory is fetched as soon as billing is confirmed, so the cache fills without an
        // explicit UpdateCache call.
        UpdateCache();
    }
    private void OnBillingNotSupportedEvent( string error )
    {
        Debug.Log("IAP is not supported: " + error);
        IsSupported = false;
    }

    public void UpdateCache()
    {
        Debug.Log("Querying inventory for skus:");
        Prime31.Utils.logObject(Singleton<AppSettings>.Instance.Data.IapSkus);
        GoogleIAB.queryInventory(Singleton<AppSettings>.Instance.Data.IapSkus);
    }

    private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("Returned Inventory:");
        mPurchases  = purchases;
        mSkus       = skus;
        
        Debug.Log("Purchases:");
        Prime31.Utils.logObject(mPurchases);
        Debug.Log("Skus:");
        Prime31.Utils.logObject(mSkus);

        // Cache listeners run before a pending restore is reported, so they already see the new
        // purchases.
        if( Singleton<IAP>.Instance.OnCacheUpdated != null )
            Singleton<IAP>.Instance.OnCacheUpdated();

        if( mRestoring )
        {
            // The flag is cleared before the callback, so a restore started from inside that
            // callback is not wiped out afterwards.
            mRestoring = false;
            Singleton<IAP>.Instance.OnRestorePurchasesSuccessfulEvent();
        }
    }

    private void OnQueryInventoryFailed(string error)
    {
        Debug.Log("OnQueryInventoryFailed failed: " + error);

        // A failed query leaves mPurchases and mSkus as they were; only a pending restore hears
        // about it.
        if( mRestoring )
        {
            mRestoring = false;
            Singleton<IAP>.Instance.OnRestorePurchasesFailedEvent(error);
        }
    }
    
    public void PurchaseProduct(string sku, int quantity)
    {
        GoogleIAB.purchaseProduct(sku);
    }

    public void ConsumeProduct(string sku)
    {
        GoogleIAB.consumeProduct(sku);
    }

    public void ConsumeProducts(string[] skus)
    {
        GoogleIAB.consumeProducts(skus);
    }

    public void RestorePurchasedProducts()
    {
        mRestoring = true;
        GoogleIAB.queryInventory(Singleton<AppSettings>.Instance.Data.IapSkus);
    }

    /// <summary>
    /// The first cached purchase with a matching productId decides the result, and later entries
    /// for that SKU are never checked.
    /// </summary>
    public bool HasPurchasedProduct(string sku)
    {
        if( mPurchases != null )
        {
            for( int i=0, len=mPurchases.Count; i < len; i++ )
            {
                if( mPurchases[i].productId == sku )
                    return mPurchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased;
            }
        }

        return false;
    }
}
