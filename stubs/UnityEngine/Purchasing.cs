// Stand-in for Unity IAP (UnityEngine.Purchasing) and the store behind it. It answers unpaid: a
// purchase fails unless a test's own call has set PaymentsSucceed. The store keeps the receipt of
// a paid product, so the next start finds it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }

	public interface IPurchasingModule { }

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Every product gets this same fixed price and title in this stub, whereas the store
		/// behind Unity IAP fills in each product's own localized metadata.
		/// </summary>
		public string localizedPriceString = "$0.99", isoCurrencyCode = "USD", localizedTitle = "No Ads";
		public decimal localizedPrice = 0.99m;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;

		public bool hasReceipt { get { return UnityPurchasing.Receipts.Contains(definition.id); } }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Off: every purchase is declined. Only a test's own call may turn it on.
		/// </summary>
		public static bool PaymentsSucceed;

		/// <summary>
		/// The products the store holds a receipt for.
		/// </summary>
		public static readonly HashSet<string> Receipts = new HashSet<string>();

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				Debug.Log(string.Format("[Store] {0}: {1}", productId, PaymentsSucceed ? "paid" : "declined"));
				if (!PaymentsSucceed) {
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				Receipts.Add(productId);
				// The returned result is ignored, so Pending has no effect here, unlike Unity IAP,
				// which keeps the purchase pending until it is confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

			public void RestoreTransactions(Action<bool> callback) { callback(true); }
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener, products = builder.products };
			// Calls back at once and always succeeds, whereas Unity IAP initializes asynchronously
			// and may call OnInitializeFailed.
			listener.OnInitialized(store, store);
		}
	}
}
