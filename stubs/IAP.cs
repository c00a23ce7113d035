// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: it answers unpaid. Every
// purchase fails and no product has a receipt; only a test's own call may approve purchases or give
// a product a receipt. Not the real store.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
		/// <summary>
		/// The store IDs are ignored in this stub, whereas Unity IAP maps the product to each
		/// store's own ID.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
			return this;
		}
	}

	public class ProductDefinition { public string id; public ProductType type; }

	public class Product
	{
		public ProductDefinition definition;
		public string receipt { get; private set; }
		public bool hasReceipt => receipt != null;
		/// <summary>
		/// This is always true in this stub, whereas Unity IAP reports whether the store offers the
		/// product.
		/// </summary>
		public bool availableToPurchase => true;
		/// <summary>For tests only: the store has a receipt for this product.</summary>
		public void SetReceiptForTest(string value) => receipt = value;
	}

	public class ProductCollection
	{
		internal List<Product> list;
		public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
		public Product[] all => list.ToArray();
	}

	public class PurchaseEventArgs { public Product purchasedProduct; }

	public interface IExtensionProvider { }
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public static class UnityPurchasing
	{
		/// <summary>For tests only: purchases go through and get a receipt.</summary>
		public static bool approveForTest;

		class Store : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }
			public void InitiatePurchase(Product product)
			{
				if (!approveForTest) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				product.SetReceiptForTest("test-receipt");
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}
		}

		/// <summary>
		/// OnInitialized is called at once, inside this call, whereas Unity IAP answers later, once
		/// the store replies.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection { list = builder.products } };
			listener.OnInitialized(store, store);
		}
	}
}
