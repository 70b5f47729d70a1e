/*
 * Keeps a single instance alive across scene loads and registers two non-consumable products with
 * Unity IAP in Awake. It stores the store controller once initialisation succeeds, and
 * BuyNonConsumable only starts a purchase after that. ProcessPurchase then writes the PlayerPrefs
 * flag that matches the product and reports the purchase complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases of the coin doubler and the ads remover; a purchase the store approves is recorded in PlayerPrefs.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    public const string ADS_REMOVED = "ADS_REMOVED";

    public static PurchaseManager Instance;

    public static string CoinMultiplier = "coin_doubler";
    public static string RemoveAds = "remove_ads";

    private IStoreController storeController;

    void Awake()
    {
        // A later copy destroys itself and returns, so the store is initialised only by the first
        // instance.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(CoinMultiplier, ProductType.NonConsumable);
        builder.AddProduct(RemoveAds, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyNonConsumable(string productId)
    {
        // Stays null until OnInitialized runs, and stays null if initialisation fails.
        if (storeController == null)
        {
            Debug.Log("[purchase] the store is not ready: " + productId + " cannot be bought yet");
            return;
        }
        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("[purchase] store initialisation failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productId = e.purchasedProduct.definition.id;
        if (productId == CoinMultiplier)
            PlayerPrefs.SetInt(ScoringModel.COIN_DOUBLER_ACTIVE, 1);
        else if (productId == RemoveAds)
            PlayerPrefs.SetInt(ADS_REMOVED, 1);
        // Complete is returned for any product id, known or not, so the store treats every
        // processed purchase as finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("[purchase] nothing granted: " + reason);
    }
}
