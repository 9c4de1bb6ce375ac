/*
 * Sets up Unity IAP with a single non-consumable product that removes ads, and implements
 * IStoreListener to receive the store's results. Awake registers the product, and initialization
 * finishes later in OnInitialized or OnInitializeFailed. Until OnInitialized has stored the
 * controller and extensions, the price, restore and buy calls do nothing useful. A product that
 * already has a receipt, whether found at start, on restore or through ProcessPurchase, sets the
 * no-ads flag; the start and restore paths also hide the no-ads button and the banner.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using fenteZo.Pizza;

namespace SoldeFen {
	public class InAppPurchaseManager : MonoBehaviour, IStoreListener {

		public static InAppPurchaseManager Instance {
			get;
			private set;
		}

		public const string IAP_NO_ADS = "pizza_no_ads";
 
		private IStoreController controller;
		private IExtensionProvider extensions;

		void Awake(){
			Instance = this;

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.AddProduct(IAP_NO_ADS, ProductType.NonConsumable);
			UnityPurchasing.Initialize (this, builder);
		}

		public bool IsInitialized()
		{
			return controller != null && extensions != null;
		}

		public string GetProductPrice(string id)
		{
			// Returns an empty string before initialization or for an unknown id, so callers can
			// show it without checking.
			if (!IsInitialized()) {
				return string.Empty;
			}

			Product product = this.controller.products.WithID (id);

			if (product == null) {
				return string.Empty;
			}

			return product.metadata.localizedPriceString;
		}
		
		public void Restore()
		{
			if (IsInitialized()) {
				// Uses the Apple restore extension; the no-ads state is applied only when restore
				// reports success and the product then has a receipt.
				extensions.GetExtension<IAppleExtensions>().RestoreTransactions(delegate(bool result){
					if (result) {
						if (controller.products.WithID(IAP_NO_ADS).hasReceipt) {
							UserData.Current.NoAds = true;
							MainPanel.Instance.btnNoAds.gameObject.SetActive (false);
							AdMob.Instance.HideBanner ();
						}
					}
				});
			}
		}

		/// <summary>
		/// Only one pending callback is held; each Buy call replaces it, even one whose purchase
		/// never starts.
		/// </summary>
		System.Action OnPurchase;

		public void Buy(string productId, System.Action onPurchase = null)
		{
			// The callback is stored before the checks below, so it stays set when the purchase
			// cannot start.
			this.OnPurchase = onPurchase;
			if (IsInitialized()) {
				Product product = this.controller.products.WithID(productId);
				if (product != null && product.availableToPurchase) 
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					this.controller.InitiatePurchase(productId);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} else {
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log ("Unity IAP : Initialized");
			
			this.controller = controller;
			this.extensions = extensions;

			if (controller != null) {
				// Checking the receipt at start restores no-ads on a fresh install without a
				// purchase.
				if (controller.products.WithID (IAP_NO_ADS).hasReceipt) {
					UserData.Current.NoAds = true;
					MainPanel.Instance.btnNoAds.gameObject.SetActive (false);
					AdMob.Instance.HideBanner ();
				}
			}
		}
		
		public void OnInitializeFailed (InitializationFailureReason error)
		{
			Debug.LogFormat ("Unity IAP : Initialize Failed {0}", error);
		}

		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
		{
			Product product = e.purchasedProduct;

			// Matched with Contains, so any product id that includes IAP_NO_ADS is treated as the
			// no-ads purchase.
			if (product.definition.id.Contains (IAP_NO_ADS)) {
				if (OnPurchase != null) {
					OnPurchase ();
					// Cleared after one use, so a later purchase does not call the same callback
					// again.
					OnPurchase = null;
				}
				UserData.Current.NoAds = true;
				IgaworksManager.Buy ("No ads");
				Fabric.Answers.Answers.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, true, product.metadata.localizedTitle, product.definition.type.ToString (), product.definition.storeSpecificId);
				return PurchaseProcessingResult.Complete;
			} 

			// Any other product is left pending, so the store keeps the transaction open and
			// delivers it again.
			return PurchaseProcessingResult.Pending;
		}


		public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
		{

		}
	}
}
