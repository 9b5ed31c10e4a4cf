/*
 * Manages the single non-consumable no-ads purchase through Unity IAP and stores ownership in
 * PlayerPrefs. Awake keeps the first instance as the static reference and loads the saved flag.
 * Start begins store initialization, which finishes asynchronously in OnInitialized by storing the
 * controller and extension provider. BuyRemoveAds starts a purchase only once the store is ready.
 * The store then calls ProcessPurchase on success or OnPurchaseFailed on failure, and both paths
 * can set the owned flag and hide the no-ads button.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static, so an initialized store carries over to a replacement instance;
    /// IsInitialized requires both to be set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    public static IAPManager reference;
    /// <summary>
    /// A value of 1 means ads are removed; AdvManager reads it before showing an ad.
    /// </summary>
    public static int noAdsPurchased;
    public static string noAds = "com.example.game.noads";
    /// <summary>
    /// Blocks repeat requests: every BuyRemoveAds attempt clears it, and only OnPurchaseFailed sets
    /// it back.
    /// </summary>
    private bool canPurchase = true;
    void Awake()
    {
        if (reference == null)
        {
            reference = this;
        }
        else if (reference != this)
        {
            // Destroy is deferred, so the rest of Awake still runs for the duplicate.
            Destroy(this.gameObject);
        }
        // The current static value is used as the default, which is 0 on a first run.
        noAdsPurchased = PlayerPrefs.GetInt("NoAdsPurchased", noAdsPurchased);
        Debug.Log(noAdsPurchased + " Inside IAP MAngaer");
    }

    void Start()
    {

        if (m_StoreController == null) { InitializePurchasing(); }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized()) { return; }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(noAds, ProductType.NonConsumable);
        // Asynchronous: the outcome arrives through OnInitialized or OnInitializeFailed on this
        // listener.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
    {
        if (canPurchase)
        {
            Debug.Log("Buy Remove Ads Initiated");
            BuyProductID(noAds);
            canPurchase = false;
        }
        else
        {
            Debug.Log("can`t purchase");
        }
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Compared ordinally against the one product ID registered in InitializePurchasing.
        if (String.Equals(args.purchasedProduct.definition.id, noAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("NoAdsPurchased", 1);
            noAdsPurchased = 1;
            Debug.Log("Disables Buy Ads Button");
            OnlineFunctions.Instance.noAdsButton.SetActive(false);

        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            OnlineFunctions.Instance.purchaseScreen.SetActive(false);
        }
        // Complete tells the store that this purchase needs no further processing.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",product.definition.storeSpecificId, failureReason));
        // A duplicate transaction means the item is already owned, so it is recorded as bought,
        // the same as a success.
        if (failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            PlayerPrefs.SetInt("NoAdsPurchased", 1);
            noAdsPurchased = 1;
            Debug.Log("Disable The Add Button inside purchase faliure");
            OnlineFunctions.Instance.noAdsButton.SetActive(false);
        }
        Debug.Log("Purchase Failed");
        canPurchase = true;
    }
}
