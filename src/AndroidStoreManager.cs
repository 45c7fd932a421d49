/*
 * Runs in-app billing on Android and sends every purchase to a remote check service before
 * reporting it. Awake starts the store. The billing-setup callback then requests product details,
 * and that callback fills storePrices and sends each purchase the store still holds for checking.
 * A new purchase takes the same route: the purchase callback builds a QBCIap with Valid false and
 * hands it to API.CheckSKU, and the answer comes back as an IapCheckEvent to OnIapCheck.
 * Consumable SKUs are then consumed, and success is raised only from the consume callback. The two
 * booster SKUs set their flag at once, and listeners such as StoreProxy grant the goods.
 */
using QBC;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class AndroidStoreManager : MonoBehaviour
{
    /// <summary>
    /// Maps each SKU to a display string of price and currency code. Awake creates it empty and it
    /// is filled once product details arrive, so readers must allow for null before Awake and for a
    /// missing key until loading ends.
    /// </summary>
    public static Dictionary<string, string> storePrices;

    /// <summary>
    /// Set true only after product details load successfully; nothing in this class sets it back to
    /// false.
    /// </summary>
    public static bool _isInited = false;

    //Events
    public delegate void IapPurchaseAction(string iap);

    public delegate void IapRestoreAction();

    public delegate void IapStoreAction(string iap, string label);

    /// <summary>
    /// These events are static, so subscribers need no reference to the component. Every raise
    /// below checks for null first, because an event with no subscribers is null.
    /// </summary>
    public static event IapStoreAction OnStoreProductLoaded;
    public static event IapPurchaseAction OnIapPurchaseFail;
    public static event IapPurchaseAction OnIapPurchaseSuccess;
    public static event IapPurchaseAction OnIapPurchaseDeffered;

    public static event IapRestoreAction OnIapPurchaseRestoreSuccess;
    public static event IapRestoreAction OnIapPurchaseRestoreFail;

    /// <summary>
    /// The price table is allocated before the store starts, so the retrieve callback always has a
    /// dictionary to fill. LoadStore begins the connection, and its result arrives through
    /// ActionBillingSetupFinished.
    /// </summary>
    private void Awake()
    {
        storePrices = new Dictionary<string, string>();

        AndroidInAppPurchaseManager.Instance.LoadStore();
    }

    /// <summary>
    /// Hooks the billing callbacks and the check-answer listener. OnDisable removes exactly the
    /// same handlers, so a disabled component receives nothing and re-enabling does not add them
    /// twice.
    /// </summary>
    private void OnEnable()
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        QBCEvents.instance.AddListener<IapCheckEvent>(OnIapCheck);

    }

    private void OnDisable()
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        QBCEvents.instance.RemoveListener<IapCheckEvent>(OnIapCheck);

    }

    /// <summary>
    /// The outcome does not come back as a return value; it arrives through OnProductPurchased.
    /// </summary>
    public void DoPurchase(string SKU)
    {
        AndroidInAppPurchaseManager.Instance.Purchase(SKU);
    }

    /// <summary>
    /// Handles the check service's answer. A request error, an exception while decrypting or
    /// parsing, and an invalid answer all raise OnIapPurchaseFail. The first two pass a user-facing
    /// sentence and the last passes the SKU.
    /// </summary>
    private void OnIapCheck(IapCheckEvent e)
    {
        // An error on the check request leaves no answer to trust, so the user gets a generic
        // retry message instead of a code.
        if (e.ErrorInfo != null)
        {
            if (OnIapPurchaseFail != null)
            {
                OnIapPurchaseFail("Unable to verify purchase. Try to restart application or contact support service.");
            }

            Debug.Log("Failed to check IAP:" + e.ErrorInfo.ErrorMessage);
        }
        else
        {

            try
            {
                // The answer arrives XOR-encrypted. Once decrypted it must be JSON for QBCIap, or
                // the catch below reports failure.
                string answer = QBCImpl.XORdecrypt(e.Answer, "XOR_KEY_PLACEHOLDER");

                QBCIap result = Newtonsoft.Json.JsonConvert.DeserializeObject<QBCIap>(answer);
                Debug.Log("Check Answer:" + answer);

                // Only a Valid result grants anything. An SKU not listed in the switch falls
                // through and raises nothing.
                if (result.Valid)
                {
                    switch (result.SKU)
                    {
                        // iap_1 to iap_4 are only consumed here. Their success is raised later
                        // from OnProcessingConsumeProduct, so credits are granted only after the
                        // store confirms consumption.
                        case "iap_1":
                            Consume(result.SKU);

                            break;
                        case "iap_2":
                            Consume(result.SKU);

                            break;

                        case "iap_3":
                            Consume(result.SKU);

                            break;

                        case "iap_4":
                            Consume(result.SKU);

                            break;

                        // The booster SKUs are not consumed. The flag check turns a repeat answer,
                        // such as the startup re-check of an owned booster, into a no-op instead
                        // of a second success.
                        case "iap_5":
                            if (!Singleton<GlobalController>.Instance.PlayerConf.DoubleCredits)
                            {
                                Singleton<GlobalController>.Instance.PlayerConf.DoubleCredits = true;
                                Singleton<GlobalController>.Instance.SaveState();

                                if (OnIapPurchaseSuccess != null)
                                {
                                    OnIapPurchaseSuccess(result.SKU);
                                }
                            }

                            break;

                        case "iap_6":
                            if (!Singleton<GlobalController>.Instance.PlayerConf.DoubleScore)
                            {
                                Singleton<GlobalController>.Instance.PlayerConf.DoubleScore = true;
                                Singleton<GlobalController>.Instance.SaveState();

                                if (OnIapPurchaseSuccess != null)
                                {
                                    OnIapPurchaseSuccess(result.SKU);
                                }
                            }

                            break;
                    }
                }
                else
                {
                    // An invalid answer passes the bare SKU, which StoreProxy appends after its
                    // fail-code label.
                    if (OnIapPurchaseFail != null)
                    {
                        OnIapPurchaseFail(result.SKU);
                    }
                }
            }
            catch (System.Exception e1)
            {
                Debug.Log("Error during IAP check:" + e1.Message);

                if (OnIapPurchaseFail != null)
                {
                    OnIapPurchaseFail("Unable to verify purchase. Try to restart application or contact support service.");
                }

            }
        }
    }

    /// <summary>
    /// The result arrives through ActionProductConsumed and is handled by OnProductConsumed.
    /// </summary>
    void Consume(string SKU)
    {
        AndroidInAppPurchaseManager.Instance.Consume(SKU);
    }

    /// <summary>
    /// A success here does not grant anything yet; the purchase goes to the check service first. A
    /// failure reports the store's response code and message, joined by a space.
    /// </summary>
    private void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            Debug.Log("Product Purchased: " + result.purchase.SKU);
            OnProcessingPurchasedProduct(result.purchase);
        }
        else
        {

            if (OnIapPurchaseFail != null)
            {
                OnIapPurchaseFail(result.response.ToString() + " " + result.message);
            }

            Debug.Log("Product Purchase Failed: " + result.response.ToString() + " " + result.message);
        }

    }

    private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
            // Valid starts false and the check service's answer decides it. The service receives
            // the store's signature together with the signed purchase JSON.
            QBCIap iap = new QBCIap() 
            { 
                Signature = purchase.Signature,
                SKU = purchase.SKU,
                Data = purchase.OriginalJson,
                Valid = false

            };
            API.CheckSKU(iap);
        
    }

    /// <summary>
    /// For iap_1 to iap_4, OnIapPurchaseSuccess is raised only here, once consumption succeeds. A
    /// consume failure reports the response code and message instead.
    /// </summary>
    private void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {
            Debug.Log("Product Consumed: " + result.purchase.SKU);
            OnProcessingConsumeProduct(result.purchase);
        }
        else
        {
            if (OnIapPurchaseFail != null)
            {
                OnIapPurchaseFail(result.response.ToString() + " " + result.message);
            }

            Debug.Log("Product Cousume Failed: " + result.response.ToString() + " " + result.message);
        }
    }

    private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        if (OnIapPurchaseSuccess != null)
        {
            OnIapPurchaseSuccess(purchase.SKU);
        }
    }

    /// <summary>
    /// Product details are requested only after a successful connection. On failure only the log
    /// line runs, so _isInited stays false and storePrices stays empty.
    /// </summary>
    private void OnBillingConnected(BillingResult result)
    {
        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
        }

        Debug.Log("Google IAP Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private void OnRetrieveProductsFinised(BillingResult result)
    {
        if (result.isSuccess)
        {
            _isInited = true;
            Debug.Log("Google IAP Success. Billing init complete store contains: " +
                      AndroidInAppPurchaseManager.Instance.Inventory.Products.Count + " products");
            Debug.Log("Google IAP Success. Billing init complete inventory contains: " +
                      AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count + " products");

            // Each entry holds the price and then the currency code. For example, a Price of 0.99
            // with code USD gives "0.99 USD".
            for (int i = 0; i < AndroidInAppPurchaseManager.Instance.Inventory.Products.Count; i++)
            {
                GoogleProductTemplate product = AndroidInAppPurchaseManager.Instance.Inventory.Products[i];
                storePrices.Add(product.SKU, product.Price + " " + product.PriceCurrencyCode);
            }


                // Every purchase the inventory still holds is sent for checking again. For an
                // unconsumed iap_1 to iap_4 this leads to consumption and grants its credits
                // through the normal consume path.
                foreach (GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.Instance.Inventory.Purchases)
                {
                    QBCIap iap = new QBCIap() 
                    { 
                        Signature = purchase.Signature,
                        SKU = purchase.SKU,
                        Data = purchase.OriginalJson,
                        Valid = false
                    };
                    
                    API.CheckSKU(iap);
                }
            }
        else
        {
            Debug.Log("Google IAP Connection Error Responce: " + result.response.ToString() + " " + result.message);
        }

    }
}
