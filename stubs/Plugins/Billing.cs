// Stand-in for the in-app billing plug-in (UM_InAppPurchaseManager and the UM_ types): no store
// here. Connect succeeds; every purchase answers not paid. The product list is what the host
// configures, as the plug-in's settings would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_InAppProduct
{
    public string id;
    public string Title;
    public string DisplayName;
    public string LocalizedPrice;
    public Texture2D Texture;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_BillingConnectionResult
{
}

public class UM_BillingClient
{
    public bool IsConnected { get; private set; }

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    public void Connect()
    {
        IsConnected = true;
        if (OnServiceConnected != null)
            OnServiceConnected(new UM_BillingConnectionResult());
    }

    public void Purchase(UM_InAppProduct product)
    {
        Debug.Log("Billing: " + product.id + " was not paid");
        if (OnPurchaseFinished != null)
            OnPurchaseFinished(new UM_PurchaseResult { isSuccess = false, product = product });
    }
}

public static class UM_InAppPurchaseManager
{
    public static readonly UM_BillingClient Client = new UM_BillingClient();
    public static readonly List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
}
