using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;


public class StoreListener : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Static because the listener created in ConfigureIAP receives the controller, while purchases
    /// may be started from another instance.
    /// </summary>
    private static IStoreController controller;      // The Unity Purchasing system.
    private IExtensionProvider extensions;           // The store-specific Purchasing subsystems.

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        StoreListener.controller = controller;

        XiaomiIapManager.Instance.resultText.text = "connected Unity IAP";
        // BuyProductID checks this flag before it touches the controller.
        XiaomiIapManager.Instance.connectn = true;


    }

    // Show Connection Issue
    public void OnInitializeFailed(InitializationFailureReason error)
    {

        XiaomiIapManager.Instance.resultText.text = "connection failed";

    }

    //Complete Purchase

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {


        XiaomiIapManager.Instance.PComp();


        // Complete tells Unity IAP not to deliver this purchase again, so PComp must have granted
        // it by now.
        return PurchaseProcessingResult.Complete;

    }



    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {

        XiaomiIapManager.Instance.resultText.text = "purchasing cancelled";

    }
    /// <summary>
    /// Only ever buys "removeAds". When not connected, it restarts initialization instead, and the
    /// player has to tap again.
    /// </summary>
    public void BuyProductID()
    {
        // If Purchasing has been initialized ...
        if (XiaomiIapManager.Instance.connectn == true)
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = controller.products.WithID("removeAds");

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either 
                // through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.

                controller.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                XiaomiIapManager.Instance.resultText.text = "product not available";
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet and
            // retry initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
            XiaomiIapManager.Instance.resultText.text = "not connected";
            ConfigureIAP();
        }
    }

    public void ConfigureIAP()
    {
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // Define out products.
        var catalog = ProductCatalog.LoadDefaultCatalog();
        // Products with store-specific IDs map each ID to its store; the others use the catalog id
        // for every store.
        foreach (var product in catalog.allProducts)
        {
            if (product.allStoreIDs.Count > 0)
            {

                var ids = new IDs();
                foreach (var storeID in product.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }

                builder.AddProduct(product.id, product.type, ids);
            }
            else
            {
                builder.AddProduct(product.id, product.type);
            }
        }

        // Asynchronous; the outcome arrives later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(new StoreListener(), builder);
    }
}
