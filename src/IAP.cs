/*
 * Front end for in-app purchases: callers invoke these methods and subscribe to the public
 * actions, while the work goes to AndroidIAPManager. A request is dropped with a warning when
 * billing is not yet supported or its arguments are invalid. The manager routes store results to
 * the On...Event handlers here. These raise the matching actions and refresh the inventory cache,
 * except after a failed purchase. Restore results arrive once the manager's inventory query ends.
 */
using UnityEngine;
using System;
using Prime31;

public class IAP : Singleton<IAP>
{
	/// <summary>
	/// Success actions receive the product id, and failure actions receive the plugin's error text.
	/// </summary>
	public    Action<string> OnPurchaseSuccessful;
	public    Action<string> OnPurchaseFailed;
	public    Action<string> OnPurchaseCancelled;
	
	public    Action<string> OnConsumeProductSuccessful;
	public    Action<string> OnConsumeProductFailed;

	/// <summary>
	/// Restore actions take no arguments, so a restore failure's reason only reaches the log.
	/// </summary>
	public    Action         OnRestorePurchasesSuccessful;
	public    Action         OnRestorePurchasesFailed;
    
    /// <summary>
    /// AndroidIAPManager raises this after every successful inventory query, including those
    /// triggered by purchases, consumes and restores.
    /// </summary>
    public Action OnCacheUpdated;

    /// <summary>
    /// Read from the manager on each access, so it stays false until the billing-supported callback
    /// arrives after Init.
    /// </summary>
    public bool IsSupported
    {
        get
        {
            return Singleton<AndroidIAPManager>.Instance.IsSupported;
        }
    }
    
    public void Init()
    {
        Debug.Log("Initialising IAP");
        Singleton<AndroidIAPManager>.Instance.Init();
    }
    
    /// <summary>
    /// Refreshes the cache by retrieving purchase and sku information from the storefront.
    /// </summary>
    public void UpdateCache()
    {
        Singleton<AndroidIAPManager>.Instance.UpdateCache();
    }
    
    public void PurchaseProduct(string sku, int quantity)
    {
        // Checks run in order (support, then sku, then quantity), and the first one that fails
        // logs and returns without contacting the store.
        if (!IsSupported) {
            Debug.LogWarning("IAP::PurchaseProduct: not supported or not initialised yet");
            return;
        }
        
        if( string.IsNullOrEmpty(sku) )
        {
            Debug.LogWarning("IAP: Sku is null or empty");
            return;
        }
        
        if( quantity <= 0 )
        {
            Debug.LogWarning("IAP::PurchaseProduct: quantity must be > 0, was passed: " + quantity);
            return;
        }
        Singleton<AndroidIAPManager>.Instance.PurchaseProduct(sku, quantity);
    }
    
    public void ConsumeProduct(string sku)
    {
        if (!IsSupported) {
            Debug.LogWarning("IAP::ConsumeProduct: not supported or not initialised yet");
            return;
        }
        
        if( string.IsNullOrEmpty(sku) )
        {
            Debug.Log("IAP: Sku is null or empty");
            return;
        }
        
        Singleton<AndroidIAPManager>.Instance.ConsumeProduct(sku);
    }

    public void ConsumeProducts(string[] skus)
    {
        if (!IsSupported) {
            Debug.LogWarning("IAP::ConsumeProducts: not supported or not initialised yet");
            return;
        }
        
        // An empty array is rejected just like null, so the plugin is never asked to consume zero
        // products.
        if( skus == null || skus.Length == 0 )
        {
            Debug.Log("IAP: Skus[] is null or empty");
            return;
        }
        
        Singleton<AndroidIAPManager>.Instance.ConsumeProducts(skus);
    }

    public void RestorePurchasedProducts()
    {
        if (!IsSupported) {
            Debug.LogWarning("IAP::RestorePurchasedProducts: not supported or not initialised yet");
            return;
        }
        
        Singleton<AndroidIAPManager>.Instance.RestorePurchasedProducts();
    }

    public void OnPurchaseSucceededEvent( GooglePurchase purchase )
    {
        Debug.Log("IAP: Purchase successful");
        
        // A null purchase still refreshes the cache below but raises no success action.
        if( purchase != null && OnPurchaseSuccessful != null )
            OnPurchaseSuccessful(purchase.productId);

        // Re-querying the inventory lets HasPurchasedProduct see the new purchase once that query
        // succeeds.
        UpdateCache();
    }
    
    public void OnPurchaseFailedEvent( string error )
    {
        Debug.LogWarning("IAP: Purchase Failed: "+error);
        
        if( OnPurchaseFailed != null )
            OnPurchaseFailed(error);
    }
    
    public void OnConsumeProductSucceededEvent( GooglePurchase purchase )
    {
        Debug.Log("IAP: Consume Product Successful");
        
        if( purchase != null && OnConsumeProductSuccessful != null )
            OnConsumeProductSuccessful(purchase.productId);
            
        UpdateCache();
    }

    public void OnConsumeProductFailedEvent( string error )
    {
        Debug.LogWarning("IAP: Consume Product Failed: "+error);
        
        if( OnConsumeProductFailed != null )
            OnConsumeProductFailed(error);
            
        // The cache is refreshed on failure too, so ownership is re-read from the store either
        // way.
        UpdateCache();
    }

    public void OnRestorePurchasesSuccessfulEvent()
    {
        Debug.LogWarning("IAP: Restore Transactions Successful restored successfully");
        
        if( OnRestorePurchasesSuccessful != null )
            OnRestorePurchasesSuccessful();
    }
    
    public void OnRestorePurchasesFailedEvent( string error )
    {
        Debug.LogWarning("IAP: Restore Purchases Failed: "+error);
        
        if( OnRestorePurchasesFailed != null )
            OnRestorePurchasesFailed();
    }

    /// <summary>
    /// Answers from the cached inventory, not the store; for example, right after a purchase it
    /// stays false until the follow-up inventory query succeeds.
    /// </summary>
    public bool HasPurchasedProduct(string sku)
    {
        if (!IsSupported) {
            Debug.LogWarning("IAP::HasPurchasedProduct: not supported or not initialised yet");
            return false;
        }
        
        if( string.IsNullOrEmpty(sku) )
        {
            Debug.Log("IAP: Sku is null or empty");
            return false;
        }

        return Singleton<AndroidIAPManager>.Instance.HasPurchasedProduct(sku);
    }
}
