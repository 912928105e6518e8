/*
 * Reads a product catalog from Catalog.json at start and answers lookups by product reference.
 * GetPrice returns the product's price and GetColorPrice its color price. Both return 0 for any
 * reference that is not in the catalog.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PriceManager : Singleton<PriceManager> {

    [System.Serializable]
    public class ReadJSON
    {
        [SerializeField]
        public Product[] Catalog;
    }

    [System.Serializable]
    public class Product
    {
        [SerializeField]
        public string Name;
        [SerializeField]
        public string Ref;
        [SerializeField]
        public float Price;
        [SerializeField]
        public float ColorPrice;

    }

    public List<Product> catalog;

    void Start() {
        // The file is looked up as <productName>_Data/Catalog.json under the current working
        // directory.
        var path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), Application.productName + "_Data/Catalog.json");
        var s = System.IO.File.ReadAllText(path);
        
        catalog = JsonUtility.FromJson<ReadJSON>(s).Catalog.ToList();
    }

    public float GetPrice(string reference) {
        // Only the first product whose Ref exactly equals the reference is used.
        Product p = catalog.FirstOrDefault(x => x.Ref.Equals(reference));
        if (p == null)
            return 0;
        return p.Price;
    }

    public float GetColorPrice(string reference) {
        // Uses the same first-match lookup as GetPrice.
        Product p = catalog.FirstOrDefault(x => x.Ref.Equals(reference));
        if (p == null)
            return 0;
        return p.ColorPrice;
    }
}
