/*
 * Wraps Unity IAP for four consumable diamond packs. Initialize registers the products and starts
 * an asynchronous setup. The store then calls back either OnInitialized, which keeps the
 * controller, caches each product's metadata and enables purchases, or OnInitializeFailed.
 * BuyDiamonds maps a treasure type to a product ID. The outcome arrives later through
 * ProcessPurchase, which validates the receipt before raising OnPurchaseCompleted, or through
 * OnPurchaseFailed, which raises OnPurchaseCancelled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;

public class GameStore : SingletonMonobehaviour<GameStore>, IStoreListener
{
	/// <summary>
	/// Both events carry no arguments, so a handler cannot tell from the event which pack was
	/// bought.
	/// </summary>
	public delegate void PurchaseCompletedHandler();
	public event PurchaseCompletedHandler OnPurchaseCompleted;

	public delegate void PurchaseCancelledHandler();
	public event PurchaseCancelledHandler OnPurchaseCancelled;

	public static string GROUP_DIAMONDS_ID = "com.obtanix.store.groupdiamonds";
	public static string BASKET_DIAMONDS_ID = "com.obtanix.store.basketdiamonds";
	public static string BAG_DIAMONDS_ID = "com.obtanix.store.bagdiamonds";
	public static string CHEST_DIAMONDS_ID = "com.obtanix.store.chestdiamonds";

	const string GOOGLE_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	IStoreController myStoreController;
	bool canDoPurchases;
	Dictionary<string, ProductMetadata> productsMetadata;

	public void Initialize()
	{
		// Recreating the dictionary here lets OnInitialized add the four keys without a
		// duplicate-key exception.
		this.canDoPurchases = false;
		this.productsMetadata = new Dictionary<string, ProductMetadata>();
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		builder.AddProduct(GROUP_DIAMONDS_ID, ProductType.Consumable);
		builder.AddProduct(BASKET_DIAMONDS_ID, ProductType.Consumable);
		builder.AddProduct(BAG_DIAMONDS_ID, ProductType.Consumable);
		builder.AddProduct(CHEST_DIAMONDS_ID, ProductType.Consumable);

		builder.Configure<IGooglePlayConfiguration>().SetPublicKey(GOOGLE_PUBLIC_KEY);

		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Requires OnInitialized to have run, since myStoreController is null before that. A treasure
	/// type outside the four cases does nothing.
	/// </summary>
	public void BuyDiamonds(ShopTreasureManager.TreasureType _treasureType)
	{
		switch (_treasureType)
		{
			case ShopTreasureManager.TreasureType.GROUP:
				this.myStoreController.InitiatePurchase(GROUP_DIAMONDS_ID);
				
				break;
			case ShopTreasureManager.TreasureType.BASKET:
				this.myStoreController.InitiatePurchase(BASKET_DIAMONDS_ID);
				break;
			case ShopTreasureManager.TreasureType.BAG:
				this.myStoreController.InitiatePurchase(BAG_DIAMONDS_ID);
				break;
			case ShopTreasureManager.TreasureType.CHEST:
				this.myStoreController.InitiatePurchase(CHEST_DIAMONDS_ID);
				break;
		}
	}

	public bool CanDoPurchases()
	{
		return this.canDoPurchases;
	}

	/// <summary>
	/// Before OnInitialized the dictionary is empty and the indexer throws KeyNotFoundException; an
	/// unmatched treasure type returns null.
	/// </summary>
	public ProductMetadata GetMetadataForTreasure(ShopTreasureManager.TreasureType _treasureType)
	{
		ProductMetadata result = null;
		switch (_treasureType)
		{
			case ShopTreasureManager.TreasureType.GROUP:
				result = this.productsMetadata[GROUP_DIAMONDS_ID];
				break;
			case ShopTreasureManager.TreasureType.BASKET:
				result = this.productsMetadata[BASKET_DIAMONDS_ID];
				break;
			case ShopTreasureManager.TreasureType.BAG:
				result = this.productsMetadata[BAG_DIAMONDS_ID];
				break;
			case ShopTreasureManager.TreasureType.CHEST:
				result = this.productsMetadata[CHEST_DIAMONDS_ID];
				break;
		}
		return result;
	}
	

	public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
	{
		this.myStoreController = _controller;

		this.productsMetadata.Add(GROUP_DIAMONDS_ID, this.myStoreController.products.WithID(GROUP_DIAMONDS_ID).metadata);
		this.productsMetadata.Add(BASKET_DIAMONDS_ID, this.myStoreController.products.WithID(BASKET_DIAMONDS_ID).metadata);
		this.productsMetadata.Add(BAG_DIAMONDS_ID, this.myStoreController.products.WithID(BAG_DIAMONDS_ID).metadata);
		this.productsMetadata.Add(CHEST_DIAMONDS_ID, this.myStoreController.products.WithID(CHEST_DIAMONDS_ID).metadata);

		this.canDoPurchases = true;
	}

	public void OnInitializeFailed(InitializationFailureReason _error)
	{
		this.canDoPurchases = false;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _eventArgs)
	{
		bool validPurchase = true;

		// Receipts are checked against the tangle data for both stores and against the bundle
		// identifier; an invalid receipt makes Validate throw IAPSecurityException.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
			// On Google Play, result will have a single product enabled in it, the
			// locally purchased one.
		try
		{
			var result = validator.Validate(_eventArgs.purchasedProduct.receipt);
			// For informational purposes, we list the receipt(s)
			Debug.Log("Receipt is valid. Contents: ");
			foreach (IPurchaseReceipt productReceipt in result)
			{
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);
			}
		}
		catch (IAPSecurityException)
		{
			Debug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;
		}
		if (validPurchase && this.OnPurchaseCompleted != null)
		{
			this.OnPurchaseCompleted();
		}
		// Complete is returned for valid and invalid receipts alike, so the store finishes the
		// transaction either way; an invalid one just raises no completion event.
		return (PurchaseProcessingResult.Complete);
	}

	/// <summary>
	/// Any failure reason, not only a user cancel, is reported through OnPurchaseCancelled.
	/// </summary>
	public void OnPurchaseFailed(Product _product, PurchaseFailureReason _error)
	{
		if (this.OnPurchaseCancelled != null)
		{
			this.OnPurchaseCancelled();
		}
	}
}
