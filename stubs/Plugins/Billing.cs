// Stand-in for the Android in-app billing plugin (AndroidInAppPurchaseManager, BillingResult, GooglePurchaseTemplate,
// GoogleProductTemplate). It answers unpaid: connecting and listing the inventory succeed (nothing is owned), and
// every purchase fails. Only a test's own call may set NextPurchaseResult to have the next purchase answered with
// that result. Answers come on a later frame, as the plugin's do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public string OrderId, OriginalJson, SKU, Token, Signature;
    public int State;
}

public class GoogleProductTemplate { }

public class BillingResult
{
    public int Response;
    public string Message;
    public GooglePurchaseTemplate Purchase;
    public bool IsSuccess { get { return Response == 0; } }

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        Response = response;
        Message = message;
        Purchase = purchase;
    }
}

public class GoogleInventory
{
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class AndroidInAppPurchaseManager : MonoBehaviour
{
    /// <summary>Response for a purchase nothing has paid for (the plugin's "item unavailable").</summary>
    const int UnpaidResponse = 4;

    /// <summary>Set by a test only (internal, visible to the tests' assembly): the answer to the next Purchase, instead of the unpaid failure.</summary>
    internal static BillingResult NextPurchaseResult;

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    private static AndroidInAppPurchaseManager client;
    public static AndroidInAppPurchaseManager Client
    {
        get
        {
            if (client == null) client = new GameObject("AndroidInAppPurchaseManager").AddComponent<AndroidInAppPurchaseManager>();
            return client;
        }
    }

    public bool IsConnected, IsInventoryLoaded, IsProductRetrievingInProcess;
    public GoogleInventory Inventory = new GoogleInventory();
    private List<Action> answers = new List<Action>();

    public void Connect()
    {
        answers.Add(() => { IsConnected = true; Raise(ActionBillingSetupFinished, new BillingResult(0, "Setup successful.")); });
    }

    public void RetrieveProducDetails()
    {
        IsProductRetrievingInProcess = true;
        answers.Add(() =>
        {
            IsProductRetrievingInProcess = false;
            IsInventoryLoaded = true;
            Raise(ActionRetrieveProducsFinished, new BillingResult(0, "Inventory refresh done."));
        });
    }

    public void Purchase(string sku)
    {
        BillingResult result = NextPurchaseResult ?? new BillingResult(UnpaidResponse, "Purchase of " + sku + " is not paid.");
        NextPurchaseResult = null;
        answers.Add(() =>
        {
            if (result.IsSuccess && result.Purchase != null) Inventory.Purchases.Add(result.Purchase);
            Raise(ActionProductPurchased, result);
        });
    }

    /// <summary>Consumes an owned purchase of this SKU; a SKU that is not owned fails.</summary>
    public void Consume(string sku)
    {
        answers.Add(() =>
        {
            GooglePurchaseTemplate p = Inventory.Purchases.Find(x => x.SKU == sku);
            if (p != null) Inventory.Purchases.Remove(p);
            Raise(ActionProductConsumed, p != null ? new BillingResult(0, "Consumed.", p) : new BillingResult(8, "Item not owned."));
        });
    }

    void Update()
    {
        Action[] now = answers.ToArray();
        answers.Clear();
        foreach (Action a in now) a();
    }

    static void Raise(Action<BillingResult> e, BillingResult r) { if (e != null) e(r); }
}
