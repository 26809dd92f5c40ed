// Stand-in for the Google Play in-app billing plugin's calls (GoogleIAB). No store is reachable here:
// it answers as an account that has paid for nothing, unless a test marks a product paid.
using System.Collections.Generic;

public class GoogleIAB
{
    static HashSet<string> sm_paid = new HashSet<string>();

    // Test-only: the test's own account pays for this product. Nothing in src or host calls it.
    public static void MarkPaidForTest(string sku)
    {
        sm_paid.Add(sku);
    }

    public static void init(string publicKey)
    {
        GoogleIABManager.RaiseBillingSupported();
    }

    public static void queryInventory(string[] skus)
    {
        List<GooglePurchase> purchases = new List<GooglePurchase>();
        foreach (string sku in skus)
        {
            if (sm_paid.Contains(sku))
            {
                purchases.Add(Purchase(sku));
            }
        }
        GoogleIABManager.RaiseQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>());
    }

    public static void purchaseProduct(string sku)
    {
        if (sm_paid.Contains(sku))
        {
            GoogleIABManager.RaisePurchaseSucceeded(Purchase(sku));
        }
        else
        {
            GoogleIABManager.RaisePurchaseFailed("User canceled");
        }
    }

    // Consuming a paid product uses it up: it is no longer owned.
    public static void consumeProduct(string sku)
    {
        if (sm_paid.Remove(sku))
        {
            GoogleIABManager.RaiseConsumePurchaseSucceeded(Purchase(sku));
        }
        else
        {
            GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku);
        }
    }

    public static void consumeProducts(string[] skus)
    {
        foreach (string sku in skus)
        {
            consumeProduct(sku);
        }
    }

    static GooglePurchase Purchase(string sku)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("productId", sku);
        return new GooglePurchase(dict);
    }
}
