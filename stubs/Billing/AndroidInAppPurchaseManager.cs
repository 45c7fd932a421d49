// Stand-in for the Android billing plug-in (AndroidInAppPurchaseManager, BillingResult, GoogleProductTemplate,
// GooglePurchaseTemplate, the inventory). Setup succeeds and lists a fixed catalogue iap_1 … iap_6; every purchase
// answers unpaid (a failure result) unless a test's own call to SetPaidForTest(true) says it was paid.
// Answers arrive on a later frame, like the store's asynchronous callbacks (AndroidStoreManager subscribes in
// OnEnable, after it calls LoadStore in Awake).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class BillingResponseCodes
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
	public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
	public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
	public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
}

public class BillingResult
{
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess { get { return response == BillingResponseCodes.BILLING_RESPONSE_RESULT_OK; } }
}

public class GoogleProductTemplate
{
	public string SKU;
	public string Price;
	public string PriceCurrencyCode;
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string Signature;
	public string OriginalJson;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	// sku, price: the catalogue the store lists.
	static readonly string[,] Catalogue =
	{
		{ "iap_1", "0.99" },    // small credits pack
		{ "iap_2", "1.99" },    // medium credits pack
		{ "iap_3", "2.99" },    // big credits pack
		{ "iap_4", "5.99" },    // mega credits pack
		{ "iap_5", "2.99" },    // double credits
		{ "iap_6", "1.99" },    // double score
	};

	static AndroidInAppPurchaseManager _instance;
	static bool _paid;
	static int _orders;

	static AndroidInAppPurchaseManager()
	{
		StandIn.Resetting += () =>
		{
			_instance = null;
			_paid = false;
			_orders = 0;
			ActionBillingSetupFinished = null;
			ActionRetrieveProducsFinished = null;
			ActionProductPurchased = null;
			ActionProductConsumed = null;
		};
	}

	public static AndroidInAppPurchaseManager Instance
	{
		get { return _instance ?? (_instance = new AndroidInAppPurchaseManager()); }
	}

	/// <summary>Stand-in only, for tests: whether purchases from now on are paid. Default (and after Reset): false.</summary>
	public static void SetPaidForTest(bool paid)
	{
		_paid = paid;
	}

	public AndroidInventory Inventory = new AndroidInventory();
	public void LoadStore()
	{
		StandIn.Later(() =>
		{
			Raise(ActionBillingSetupFinished, new BillingResult(0, "Setup successful."));
		});
	}

	public void RetrieveProducDetails()
	{
		StandIn.Later(() =>
		{
			Inventory.Products.Clear();
			for (int i = 0; i < Catalogue.GetLength(0); i++)
			{
				Inventory.Products.Add(new GoogleProductTemplate
				{
					SKU = Catalogue[i, 0], Price = Catalogue[i, 1], PriceCurrencyCode = "USD"
				});
			}
			Raise(ActionRetrieveProducsFinished, new BillingResult(0, "Products retrieved."));
		});
	}

	public void Purchase(string SKU)
	{
		StandIn.Later(() =>
		{
			if (Inventory.Products.Find(p => p.SKU == SKU) == null)
				Raise(ActionProductPurchased, new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE, "Item unavailable: " + SKU));
			else if (!_paid)
				Raise(ActionProductPurchased, new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED, "Not paid: " + SKU));
			else if (Inventory.Purchases.Find(p => p.SKU == SKU) != null)
				Raise(ActionProductPurchased, new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED, "Item already owned: " + SKU));
			else
			{
				_orders++;
				string order = "ORDER." + _orders.ToString(CultureInfo.InvariantCulture);
				GooglePurchaseTemplate p = new GooglePurchaseTemplate
				{
					SKU = SKU, Signature = "signature." + order,
					OriginalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + SKU + "\",\"purchaseState\":0}"
				};
				Inventory.Purchases.Add(p);
				Raise(ActionProductPurchased, new BillingResult(0, "Purchased.", p));
			}
		});
	}

	public void Consume(string SKU)
	{
		StandIn.Later(() =>
		{
			GooglePurchaseTemplate p = Inventory.Purchases.Find(x => x.SKU == SKU);
			if (p == null)
			{
				Raise(ActionProductConsumed, new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "Item not owned: " + SKU));
				return;
			}
			Inventory.Purchases.Remove(p);
			Raise(ActionProductConsumed, new BillingResult(0, "Consumed.", p));
		});
	}

	static void Raise(Action<BillingResult> e, BillingResult r)
	{
		if (e != null) e(r);
	}
}
