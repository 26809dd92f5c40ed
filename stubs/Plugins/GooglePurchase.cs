// Stand-in for the Google Play in-app billing plugin's purchase record (GooglePurchase).
using System.Collections.Generic;

public class GooglePurchase
{
    public string productId { get; private set; }

    public GooglePurchase(Dictionary<string, object> dict)
    {
        if (dict.ContainsKey("productId"))
        {
            productId = dict["productId"] as string;
        }
    }
}
