// Stand-in for Unity IAP (UnityEngine.Purchasing): the products the game configured, as the store controller holds them.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        /// <summary>
        /// Unity IAP also has NonConsumable and Subscription.
        /// </summary>
        Consumable
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata();
            // Always true here; Unity IAP sets it from the store's answer.
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        // Null until purchased, as in Unity IAP.
        public string receipt { get; internal set; }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        // No store, so no localized price ever arrives. The game keeps "ERROR" in its stringItemDonate prefs for
        // "the store's price strings have not arrived" (LoadGame) and shows donate.xml's prices while so;
        // reporting that same value keeps them shown.
        public string localizedPriceString
        {
            get { return "ERROR"; }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products = new List<Product>();

        internal void Add(Product product)
        {
            if (WithID(product.definition.id) == null)
            {
                products.Add(product);
            }
        }

        // Null when no product has that id.
        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
