// Stand-in for Unity IAP (UnityEngine.Purchasing): plain replacement, not the real plug-in; there is no real store.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var s in stores)
			{
				byStore[s] = id;
			}
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return byStore.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
		public string localizedTitle;
		public string localizedDescription;
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public string receipt;

		public bool hasReceipt
		{
			get { return receipt != null; }
		}
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id) ?? all.FirstOrDefault(p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule
	{
		// Test hook: a purchase answers unpaid unless a test sets this.
		public static bool TestPaid;

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>()
		{
			return (T)(object)this;
		}

		/// <summary>
		/// This stub ignores the key, which Unity IAP passes on to Google Play.
		/// </summary>
		public void SetPublicKey(string key)
		{
		}

		// This store plays Google Play, so a product's store-specific id is its Google Play id.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs.Where(p => p.Key == GooglePlay.Name).Select(p => p.Value).FirstOrDefault() ?? id;
			// The metadata here is fixed: the title is the id and the price is zero. Unity IAP
			// reads both from the store.
			products.Add(new Product
			{
				definition = new ProductDefinition { id = id, storeSpecificId = storeId, type = type },
				metadata = new ProductMetadata { localizedTitle = id, localizedDescription = string.Empty, localizedPriceString = "0", localizedPrice = 0m }
			});
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			// This stub answers the listener at once, inside Initialize. Unity IAP answers later,
			// after reaching the store.
			listener.OnInitialized(new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray() } }, new Store());
		}

		class Store : IStoreController, IExtensionProvider
		{
			static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			public IStoreListener listener;
			int orders;

			public ProductCollection products { get; set; }

			public void InitiatePurchase(string productId)
			{
				var product = products.WithID(productId);
				// Unless TestPaid is set, every purchase of a known product fails as
				// PaymentDeclined here, with no store or user asked.
				if (product == null || !StandardPurchasingModule.TestPaid)
				{
					listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
					return;
				}
				orders++;
				string json = JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "orderId", "TEST." + orders },
					{ "productId", product.definition.storeSpecificId },
					{ "purchaseState", 0 },
					{ "purchaseToken", "test-token-" + orders }
				}, Plain);
				string payload = JsonSerializer.Serialize(new Dictionary<string, object> { { "json", json }, { "signature", string.Empty } }, Plain);
				product.receipt = JsonSerializer.Serialize(new Dictionary<string, object> { { "Store", GooglePlay.Name }, { "TransactionID", "TEST." + orders }, { "Payload", payload } }, Plain);
				if (listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Complete)
				{
					product.receipt = null;
				}
			}
		}
	}
}
