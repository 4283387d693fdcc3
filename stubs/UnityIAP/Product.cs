// Stand-in for Unity IAP's Product, ProductDefinition, ProductMetadata and ProductCollection (plain fields).
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    // The stand-in store has no prices or titles of its own.
    public class ProductMetadata
    {
        public string localizedPriceString = string.Empty;
        public string localizedTitle = string.Empty;
        public string localizedDescription = string.Empty;
        public string isoCurrencyCode = string.Empty;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase;
        public string transactionID;
        // Unity's unified receipt JSON, null while the product is not owned.
        public string receipt;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }
}
