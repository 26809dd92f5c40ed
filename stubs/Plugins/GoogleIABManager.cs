// Stand-in for the Google Play in-app billing plugin's event hub (GoogleIABManager): the events that
// the billing answers arrive through, raised by the GoogleIAB stand-in.
using System;
using System.Collections.Generic;

#pragma warning disable 0067 // events this stand-in never raises (the service never answers so here)
public class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    /// <summary>
    /// These fire at once, inside the GoogleIAB stub call that raises them, while the real plugin's
    /// events arrive later from the Android store's callbacks.
    /// </summary>
    internal static void RaiseBillingSupported()
    {
        billingSupportedEvent?.Invoke();
    }

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        queryInventorySucceededEvent?.Invoke(purchases, skus);
    }

    internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
    {
        purchaseSucceededEvent?.Invoke(purchase);
    }

    internal static void RaisePurchaseFailed(string error)
    {
        purchaseFailedEvent?.Invoke(error);
    }

    internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        consumePurchaseSucceededEvent?.Invoke(purchase);
    }

    internal static void RaiseConsumePurchaseFailed(string error)
    {
        consumePurchaseFailedEvent?.Invoke(error);
    }
}
