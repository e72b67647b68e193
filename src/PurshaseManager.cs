using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Starts the store with the product ids set in the scene, and buys them for the pay buttons. A
/// processed purchase raises OnPurchaseConsumable or OnPurchaseNonConsumable by the product's kind.
/// </summary>
public class PurshaseManager : MonoBehaviour, IStoreListener
{
    public delegate void OnPurchase(PurchaseEventArgs args);
    public static event OnPurchase OnPurchaseConsumable;
    public static event OnPurchase OnPurchaseNonConsumable;

    public string[] m_Consumables;
    public string[] m_NonConsumables;
    private static IStoreController m_StoreController;

    private void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in m_Consumables)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        foreach (string id in m_NonConsumables)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(int index)
    {
        BuyProduct(m_Consumables[index]);
    }

    public void BuyNonConsumable(int index)
    {
        BuyProduct(m_NonConsumables[index]);
    }

    private void BuyProduct(string id)
    {
        if (m_StoreController == null)
        {
            Debug.Log("The store is not ready, " + id + " is not bought");
            return;
        }
        m_StoreController.InitiatePurchase(id);
    }

    /// <summary>
    /// True when the store holds a receipt for the product; false before the store is up.
    /// </summary>
    public static bool CheckBuyState(string id)
    {
        if (m_StoreController == null) return false;

        Product product = m_StoreController.products.WithID(id);
        return product != null && product.hasReceipt;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.type == ProductType.Consumable)
        {
            if (OnPurchaseConsumable != null) OnPurchaseConsumable(args);
        }
        else
        {
            if (OnPurchaseNonConsumable != null) OnPurchaseNonConsumable(args);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
