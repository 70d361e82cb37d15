/*
 * Base class for a channel SDK's Google Play payment flow. A purchase starts in ProcessBuy, which
 * stores the order in the cur* fields; StartPay then picks a pay type and Pay sends it to that
 * channel's method. The static billing callbacks reach those fields through the static instance.
 * OnProductPurchased saves a snapshot of the order, keyed by the Google order id, in OrderInfoList
 * and in the local db under "userProduct". It then passes the purchase to the Lua side through
 * GooglePayCompleted. After a restart, LoadOrderInfoInLocal reloads the saved orders and connects
 * billing, and the inventory query resends any pending purchase that belongs to the current user.
 * InitSDK must run before any purchase callback, because the callbacks use instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;
using LuaFramework;

public class channelSDK : Base
{
    /// <summary>
    /// Each value is a separate bit, so one int can hold a set of pay types and EnablePayment can
    /// test a single bit.
    /// </summary>
    public enum PayType
    {
        IOS = 1,
        GOOGLE = 2,
        ALIPAY = 4,
        WeChat = 8,
    }


    /// <summary>
    /// Passed unchanged to the WeChat and Alipay pay calls; it stays empty unless a subclass sets
    /// it.
    /// </summary>
    protected string m_WeXinPayURL = string.Empty;
    protected string m_AliPayURL = string.Empty;
    /// <summary>
    /// Returned by GetPlatformUID; it stays empty unless a subclass sets it.
    /// </summary>
    protected string m_open_id = string.Empty;

    protected UnityEngine.AndroidJavaObject curActivity;    //当前的activity类
    protected UnityEngine.AndroidJavaClass curclass;
    protected bool bLogout = false;
    public static bool bLogined = false;
    protected bool bLogining = false;
    protected bool bChangeAccount = false;          //正在切换账号
    protected bool bChangeAccount1 = false;    //正在进行登出动作

    
    
    protected static IAPiOS iapiOS;
    /// <summary>
    /// Cache behind curUserID; while it is empty, every read of curUserID asks the user data again.
    /// </summary>
    private string strUserID = string.Empty;


    /// <summary>
    /// Default mask is IOS|GOOGLE = 3, so only those two pay types pass EnablePayment in the base
    /// class.
    /// </summary>
    protected int supportPayType = (int)PayType.IOS|(int)PayType.GOOGLE;
    /// <summary>
    /// Server order id. Alipay and WeChat pay with it, and OnProductPurchased saves it in each new
    /// OrderInfo as thirdOrderID.
    /// </summary>
    protected string curOrderId = string.Empty;
    protected string curPriceID = string.Empty;
    /// <summary>
    /// The cur* fields carry the current order from ProcessBuy to the static billing callbacks;
    /// OnProductPurchased copies them into the saved order.
    /// </summary>
    protected int curGiftPackageID = 0;
    protected int curSid = 1;
    protected int curCount = 0;
    protected long curToUserID = 0L;
    /// <summary>
    /// Set by BeginPay and cleared by PayOK or PayFail, so one charge request is paired with at
    /// most one success event.
    /// </summary>
    protected string eventID = string.Empty;
    protected string curCurrencyType = "CNY";
    protected string curGiftPackageName = string.Empty;
    protected double curPrice;
    protected PayType curPayType;
    /// <summary>
    /// Blocks a second ProcessBuy while an order is open. GooglePay sets it; BuyOK, BuyFail and
    /// Alipay clear it.
    /// </summary>
    protected bool isPurchasing = false;


    
    /// <summary>
    /// Pending orders keyed by the Google order id. It is null until AddOrderInfoToList or
    /// LoadOrderInfoInLocal creates it.
    /// </summary>
    protected Dictionary<string, OrderInfo> OrderInfoList;


    /// <summary>
    /// All fields are strings because the list is saved as delimited text and parsed back from it.
    /// </summary>
    protected class OrderInfo
    {
        public string userID;
        public string thirdOrderID;
        public string priceID;
        public string price;
        public string giftPackageId;
        public string count;
        public string toUser;
    }

    /// <summary>
    /// True when the last purchased order id lacks "GPA."; the next PayOK or PayFail then skips
    /// analytics and resets the flag.
    /// </summary>
    private static bool bGooglePayTest = false;
    /// <summary>
    /// Set to the inventory purchase count, raised on each purchase and lowered on each consume;
    /// while it stays above zero after a consume, the inventory is queried again.
    /// </summary>
    private static int unconsumedProducts = 0;
    private static Dictionary<string, int> nr;
    
    /// <summary>
    /// Set by InitSDK; the static billing handlers reach all per-order state through this
    /// reference.
    /// </summary>
    public static channelSDK instance = null;
    /// <summary>
    /// Reads user data "id" once, converts it to long and then to text, and caches it; for example
    /// a stored 42 becomes "42". If the data is missing, it returns empty and tries again on the
    /// next read.
    /// </summary>
    public string curUserID
    {
        get
        {
            if (strUserID == string.Empty)
            {
                object obUserID = gamemager.GetUserDataByKey("id");
                if (obUserID != null)
                {
                    long uid = Convert.ToInt64(obUserID);
                    strUserID = uid.ToString();
                }

            }
            return strUserID;
        }

    }

	#region sdk call system func
	public channelSDK()
	{
		
	}



	/// <summary>
	/// Stores the Android activity and makes this object the static instance used by the billing
	/// callbacks; billing connects once LoadOrderInfoInLocal has read the saved orders.
	/// </summary>
	public virtual void InitSDK(AndroidJavaObject obj, AndroidJavaClass cur)
    {
        Util.Log("************************************************************************************Init SDK", true,false,"<color=#ffffff>");
        curActivity = obj;
        curclass = cur;
        instance = this;
        if ( instance == null )
        {
            Util.Log("************************************************************************************Init SDK instance is null", true,false,"<color=#ffffff>");
        }

    }
    public virtual void InitUI()
    {
    }
    public virtual string GetPlatformUID()
    {
        return m_open_id;
    }

	#endregion

	#region SDK Call
	//登录成功
	public virtual void LoginSuccess()
	{
    }

	public virtual void RegisterSuccess(string accountID)
	{
		
	}

	/// <summary>
	/// Starts a fresh event id, then asks Lua for the gold of curGiftPackageID (the field, not a
	/// parameter) and uses 0 when Lua returns nothing. It then reports a charge request with that
	/// gold, the price id and the price.
	/// </summary>
	public virtual void BeginPay(string strorder,string paytype,string Cy,string priceID,float fPrice)
    {
        eventID = GeneratorEventID();
        object[] ret = Util.CallGlobalMethod("GetGoldByGiftPack", curGiftPackageID);
        int myGold = 0;
        if ( ret != null && ret.Length > 0 )
        {
            myGold = Convert.ToInt32(ret[0]);
        }
        TDGAVirtualCurrency.OnChargeRequest(eventID, priceID, fPrice, Cy, myGold, paytype);
    }

	/// <summary>
	/// Test purchases are not reported as successes; eventID is cleared on both paths, so the next
	/// BeginPay starts clean.
	/// </summary>
	public virtual void PayOK(string strorder,string paytype,string Cy,float fPrice)
	{
        if ( bGooglePayTest )
        {
            bGooglePayTest = false;
            eventID = string.Empty;
            return ;
        }
        TDGAVirtualCurrency.OnChargeSuccess(eventID);
        eventID = string.Empty;
    }
    /// <summary>
    /// Reports nothing to analytics; it only resets the test flag and the event id.
    /// </summary>
    public virtual void PayFail(string strorder, string paytype, string Cy, float fPrice)
    {
        if ( bGooglePayTest )
        {
            bGooglePayTest = false;
            eventID = string.Empty;
            return;
        }
        eventID = string.Empty;
    }
	public virtual void SetEvent(string strEvent)
	{
	}

	//登录游戏服务器
	public virtual void LoginToServer()
	{
		
	}


	//账号登出
	public virtual void LoginOut()
	{
	}

	public virtual void ExitGame()
	{
		Application.Quit();
	}
    public virtual void Tracking(int eventID)
    {

    }
    
	#endregion
    #region pay and product


    /// <summary>
    /// A value that is not exactly one known member, such as a combined mask, gives an empty
    /// string.
    /// </summary>
    public virtual string GetPayTypeStr(PayType pt)
    {
        switch( pt )
        {
            case PayType.IOS:
                return "IOS";
            case PayType.GOOGLE:
                return "GOOGLE";
            case PayType.ALIPAY:
                return "ALIPAY";
            case PayType.WeChat:
                return "WECHAT";
        }
        return string.Empty;
    }
    
    /// <summary>
    /// 当前是否可用这个支付方式
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public bool EnablePayment(PayType p)
    {
        // Bitwise membership test; for example, with the default mask 3, ALIPAY (4) & 3 = 0 gives
        // false and GOOGLE (2) & 3 = 2 gives true.
        if ( (supportPayType&((int)p)) != 0 )
        {
            return true;
        }else
        {
            return false;
        }
    }

    /// <summary>
    /// Joins date and time parts without zero padding, to one-second resolution, after the user id:
    /// month 1 with day 12 and month 11 with day 2 both add "112".
    /// </summary>
    public string GeneratorEventID()
    {
        DateTime now = DateTime.Now;
        StringBuilder sb = new StringBuilder();
        sb.Append(now.Year.ToString());
        sb.Append(now.Month.ToString());
        sb.Append(now.Day.ToString());
        sb.Append(now.Hour.ToString());
        sb.Append(now.Minute.ToString());
        sb.Append(now.Second.ToString());
        return curUserID + "-" + sb.ToString();
    }

    /// <summary>
    /// Steps run in this order: the busy guard, storing the order in the cur* fields, StartPay, and
    /// then the analytics request only if StartPay left isPurchasing true.
    /// </summary>
    public void ProcessBuy(int sid/*服务器id*/, int giftPackageID, string giftPackageName, int count, string priceID, 
                           string priceBySDK/*当前价格*/, int nSDKPackID, long toUser )
    {
        if ( isPurchasing )
        {
            // Shows a message box and drops the request while an earlier order has not ended.
            Util.CallGlobalMethod("call_message_box", "normal", "当前订单未完成，请稍后！");
            return;
        }

        curSid = sid;
        curPriceID = priceID;
        // If the price text does not parse, curPrice becomes 0 and that value is used for payment
        // and analytics. The text is read with '.' as the decimal point whatever the device's locale.
        double.TryParse(priceBySDK, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out curPrice);
        curGiftPackageID = giftPackageID;
        curGiftPackageName = giftPackageName;
        curToUserID = toUser;
        curCount = count;

        Util.Log("****************************************************************curPriceId=" + curPriceID + " curPrice=" + curPrice,true,false,"<color=#ffffff>");
        StartPay();
        
        // This holds only if the payment really started; for example, GooglePay returns without
        // setting the flag when billing is disconnected, so no charge request is logged.
        if ( isPurchasing )
        {
            BeginPay(string.Empty, GetPayTypeStr(curPayType), curCurrencyType, curPriceID, (float)curPrice);

        }
        
        
        
    }
    /// <summary>
    /// The base class always chooses Google; overrides can choose another pay type before calling
    /// Pay.
    /// </summary>
    public virtual void StartPay()
    {
        curPayType = PayType.GOOGLE;
        Pay();

    }

    /// <summary>
    /// 调用支付方法开始支付
    /// </summary>
    public virtual void Pay()
    {
        //发包
        Util.CallMethod("panel_gift_pack","closeUI");
        // The iOS branch does nothing here, so an iOS choice only closes the gift panel.
        if (curPayType == PayType.IOS)
        {
        }
        else if ( curPayType == PayType.GOOGLE )
        {
            GooglePay(curPriceID);
        }
        else if ( curPayType == PayType.ALIPAY )
        {
            // Alipay and WeChat are keyed by the server order id, while Google uses the price id
            // as the product.
            Alipay(curOrderId);
        }
        else if ( curPayType == PayType.WeChat )
        {
            WeChatPay(curOrderId);
        }
    }
    //支付宝支付
    protected virtual void Alipay(string transID)
    {
        
        // Comma-joined extra data: server 1, pack 5, user "42" and recipient 0 give "1,5,42,0".
        string spareParam = curSid + "," + curGiftPackageID + "," + curUserID + "," + curToUserID;//备用参数
        AlipaySdk.Pay(transID, curGiftPackageName == null ? "礼包订单:" + transID : curGiftPackageName, "购买礼包", curPrice.ToString(CultureInfo.InvariantCulture), m_AliPayURL, spareParam);
        // The busy flag is cleared as soon as Alipay is called, so ProcessBuy skips BeginPay for
        // Alipay orders.
        isPurchasing = false;
    }
    protected virtual void WeChatPay(string transID)
    {
        // The price goes as whole hundredths, and the cast truncates: 6.0 gives 600. isPurchasing
        // is left as it was.
        WeChatSdk.Pay(curGiftPackageName == null ? "礼包订单:" + transID : curGiftPackageName, transID, curCurrencyType, (int)(curPrice * 100.0), "127.0.0.1", "APP", (gamemager.GetCurServerTime()/1000).ToString(), m_WeXinPayURL);
    }

    protected virtual void GooglePay(string priceID)
    {
        // Returns without setting isPurchasing, so the order counts as not started.
        if ( !AndroidInAppPurchaseManager.Client.IsConnected )
        {
            //提示没有google
            Util.CallGlobalMethod("call_message_box", "normal", "Please LAUNCH your goolge play store!");
            return;
        }
        Util.Log("**********************google pay priceID=" + priceID,true,false,"<color=#ffffff>");
        AndroidInAppPurchaseManager.Client.Purchase(priceID);
        // Set after the purchase request; the result comes back through OnProductPurchased, and
        // BuyOK or BuyFail clears the flag.
        isPurchasing = true;
    }

    /// <summary>
    /// 把待发送的订单放到一个表里，直到取得成功服务器返回，成功订单才清除
    /// </summary>
    /// <param name="transationIdentifier"></param> 3rd的订单号
    /// <param name="thirdOrderID"></param>         服务器订单id
    /// <param name="userID"></param>               购买用户id
    /// <param name="priceID"></param>              价格id
    /// <param name="price"></param>                实际支付金额
    /// <param name="giftPackageId"></param>        礼包id
    /// <param name="count"></param>                礼包数量
    /// <param name="toUser"></param>               赠送者id
    protected void AddOrderInfoToList(string transationIdentifier, string thirdOrderID, string userID, string priceID, string price, string giftPackageId, string count, string toUser)
    {
        // Creates the list on first use. A transaction id that is already present is ignored and
        // nothing is saved, so the first record wins.
        if ( OrderInfoList == null )
        {
            OrderInfoList = new Dictionary<string, OrderInfo>();
        }else if ( OrderInfoList.ContainsKey(transationIdentifier))
        {
            return;
        }
        OrderInfo info = new OrderInfo();
        info.userID = userID;
        info.thirdOrderID = thirdOrderID;
        info.priceID = priceID;
        info.price = price;
        info.giftPackageId = giftPackageId;
        info.count = count;
        info.toUser = toUser;
        OrderInfoList.Add(transationIdentifier, info);
        // Saves after every add, so a purchase whose server delivery is never confirmed survives a
        // restart.
        SaveOrderInfoToLocal();
    }
    protected byte[] ParseOrderInfoListToByte()
    {
        // Record format is "key:user,order,price id,price,pack,count,recipient;". Parsing back
        // needs no field to contain ':', ',' or ';'.
        StringBuilder sb = new StringBuilder();
        foreach( var v in OrderInfoList )
        {
            sb.Append(v.Key + ":");
            sb.Append(v.Value.userID + ",");
            sb.Append(v.Value.thirdOrderID + ",");
            sb.Append(v.Value.priceID + ",");
            sb.Append(v.Value.price + ",");
            sb.Append(v.Value.giftPackageId + ",");
            sb.Append(v.Value.count + ",");
            sb.Append(v.Value.toUser + ";");
            
        }
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    /// <summary>
    /// 将订单存到本地
    /// </summary>
    protected void SaveOrderInfoToLocal()
    {
        // An empty list deletes the stored record instead of writing empty bytes. OrderInfoList
        // must not be null here.
        if ( OrderInfoList.Count == 0 )
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Del, "userProduct");
        }
        else
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "userProduct", ParseOrderInfoListToByte());
        }
    }
    /// <summary>
    /// 从本地加载所有订单
    /// </summary>
    public void LoadOrderInfoInLocal()
    {
        Util.Log("***********************************LoadOrderInfoInLocal",true,false,"<color=#ffffff>");
        // Without Google support, billing is never connected and the list stays as it was.
        if ( !EnablePayment(PayType.GOOGLE) )
        {
            return;
        }
        // Starts empty, so only the saved records fill it.
        OrderInfoList = new Dictionary<string, OrderInfo>();
        dbmager.SetDBCtr(DBCtrlType.Type_Get, "userProduct", null, (DBCtrData data) =>
        {
            // Connects billing before the data check, so the connection starts even with nothing
            // saved, and only after the saved orders are read; the inventory query then finds
            // them.
            InitGoogleIAP();
            if (data == null || data.ByteData == null)
                return;
            string str = Encoding.UTF8.GetString(data.ByteData);
            string[] lines = str.Split(';');
            for (int i = 0; i < lines.Length; i++)
            {
                // The trailing ';' leaves an empty last piece, which is skipped.
                if (lines[i] == string.Empty)
                    continue;
                string[] one = lines[i].Split(':');
                string tid = one[0];
                // A repeated transaction id keeps its first record.
                if (!OrderInfoList.ContainsKey(tid))
                {
                    // Expects exactly seven comma-separated fields, in the order
                    // ParseOrderInfoListToByte writes them.
                    string[] subs = one[1].Split(',');
                    OrderInfo info = new OrderInfo();
                    info.userID = subs[0];
                    info.thirdOrderID = subs[1];
                    info.priceID = subs[2];
                    info.price = subs[3];
                    info.giftPackageId = subs[4];
                    info.count = subs[5];
                    info.toUser = subs[6];
                    OrderInfoList.Add(one[0], info);
                }

            }
        });
    }
    /// <summary>
    /// Loads the saved order back into the cur* fields so that GooglePayCompleted sends the saved
    /// pack, count and recipient. A malformed number makes the parse throw.
    /// </summary>
    protected virtual void SendGoogleOrderInfoToServer(string googleOrderID, string thirdOrderID, string gJson, string gSku, string gToken, string gSignature, string giftPackage, string priceID, string price, string count, string toUser)
    {
        
        curOrderId = thirdOrderID;
        curPriceID = priceID;
        // Invariant culture matches how OnProductPurchased wrote the price, for example "6.99",
        // whatever the device locale.
        curPrice = double.Parse(price, CultureInfo.InvariantCulture);
        curGiftPackageID = int.Parse(giftPackage);
        curCount = int.Parse(count);
        curToUserID = long.Parse(toUser);

        GooglePayCompleted(googleOrderID, gJson, gSku, gToken,gSignature);
    }

    /// <summary>
    /// 通过3rd的订单id去查找对应服务端订单id
    /// </summary>
    /// <param name="transactionIdentifier"></param>
    /// <returns></returns>
    private OrderInfo FindOrderInfo(string transactionIdentifier)
    {
        Util.Log("*******************************************FindOrderInfo",true,false,"<color=#ffffff>");
        if ( OrderInfoList == null )
        {
            Util.Log("*******************************************FindOrderInfo is null",true,false,"<color=#ffffff>");
            return null;
        }

        if (OrderInfoList.ContainsKey(transactionIdentifier))
            return OrderInfoList[transactionIdentifier];
        return null;
    }


    /// <summary>
    /// 移除暂存的订单，并同步到文件
    /// </summary>
    /// <param name="transactionIdentifier"></param>
    protected void RemoveOrderInfo(string transactionIdentifier)
    {
        // Removing a missing id changes nothing, but the save runs anyway.
        OrderInfoList.Remove(transactionIdentifier);
        SaveOrderInfoToLocal();
    }
    
    /// <summary>
    /// 从订单列表里清楚这个订单号，以后重复受到这个订单号的到货消息，就忽略
    /// </summary>
    /// <param name="transactionID"></param>
    protected void BuyFinished(string transactionID)
    {
        // Consumes by the order's saved price id before removing it, so a later callback with this
        // id finds no record and falls into the unknown-purchase path.
        OrderInfo info = FindOrderInfo(transactionID);
        if (info != null)
            AndroidInAppPurchaseManager.Client.Consume(info.priceID);
        RemoveOrderInfo(transactionID);
    }
    #endregion
    #region IOS

    //ios购买
    public static void InitiOSIAP()
    {
    }

    protected void IAPiOSCallBack(string msg)
    {
    }

    protected virtual void IOSPayCompleted(string transID, string receipt)
    {
    }
#endregion
    #region Google
    /// <summary>
    /// Each handler is removed before it is added, so a second call does not register it twice.
    /// </summary>
    public static void InitGoogleIAP()
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        // Connect answers through ActionBillingSetupFinished, handled by OnBillingConnected.
        AndroidInAppPurchaseManager.Client.Connect();
    }


    /// <summary>
    /// Reconnects only when the billing connection is down; InitGoogleIAP replaces the handlers.
    /// </summary>
    protected static void CheckGoogleConnect()
    {
        if ( !AndroidInAppPurchaseManager.Client.IsConnected )
        {
            Util.Log("Google is not Connected ,ReConnect",true,false,"<color=#ffffff>");
            InitGoogleIAP();
        }
    }
    #region google delegate
    private static void OnBillingConnected(BillingResult result)
    {
        
        // A null result is treated as connected and keeps the handler registered.
        if (result == null)
        {
            OnBillingConnectFinished();
            return ;
        }

        // After a real result, later setup events are ignored until InitGoogleIAP adds the handler
        // again.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        
        if (result.IsSuccess)
        {
            OnBillingConnectFinished();
        }
        else {
            // A failed setup only logs; CheckGoogleConnect retries after a failed purchase.
            Util.Log("OnBillingConnected Failed",true,false,"<color=#ffffff>");
        }
    }
    
    private static void OnBillingConnectFinished()
    {
        Util.Log("OnBillingConnected COMPLETE",true,false,"<color=#ffffff>");
        // Starts an inventory query only when none is loaded or running; its result arrives in
        // OnRetrieveProductsFinised.
        if (AndroidInAppPurchaseManager.Client.IsInventoryLoaded)
        {
            Util.Log("IsInventoryLoaded COMPLETE",true,false,"<color=#ffffff>");

        }
        else {

            if (!AndroidInAppPurchaseManager.Client.IsProductRetrievingInProcess)
            {
                AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            }
        }
        


    }

    //这个函数在initGoogle时会自动检查到当前账号有未发出去的订单。
    public static void OnRetrieveProductsFinised(BillingResult result)
    {
        // The handler stays registered, so the queries made by OnProductConsumed and by a
        // response 7 are processed too.
        if (result.IsSuccess)
        {
            // The break ends the loop after the first purchase. The others are handled one by one
            // as each consume triggers a new query through unconsumedProducts.
            for (int i = 0; i < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; ++i)
            {
                GooglePurchaseTemplate gp = AndroidInAppPurchaseManager.Client.Inventory.Purchases[i];
                Util.Log("****************************Purchase data****************************************",true,false,"<color=#ffffff>");
                Util.Log("json:" + gp.OriginalJson,true,false,"<color=#ffffff>");
                Util.Log("SKU:" + gp.SKU,true,false,"<color=#ffffff>");
                Util.Log("state:" + gp.State,true,false,"<color=#ffffff>");
                Util.Log("OrderId:" + gp.OrderId,true,false,"<color=#ffffff>");
                
                OrderInfo info = null;
                // Catches an exception from the lookup, for example when instance is null, and
                // then treats the purchase as unknown.
                try
                {
                    info = instance.FindOrderInfo(gp.OrderId);
                }
                catch( Exception ex )
                {
                    Util.Log("OnRetrieveProductsFinised exception:" + ex.Message, true, false, "<color=#ffffff>");
                }
                if ( info != null )
                {
                    Util.Log("**********************************orderInfo != null, packageId=",info.giftPackageId);
                    // Only the user who bought it gets the purchase resent; another user's record
                    // is dropped and the item is consumed.
                    if (info.userID == instance.curUserID)
                        instance.SendGoogleOrderInfoToServer(gp.OrderId, info.thirdOrderID, gp.OriginalJson, gp.SKU, gp.Token,
                                                             gp.Signature, info.giftPackageId, info.priceID, info.price, info.count, info.toUser);
                    else
                    {
                        Util.Log("**********************************not same user.",true,false,"<color=#ffffff>");
                        instance.BuyFinished(gp.OrderId);
                        AndroidInAppPurchaseManager.Client.Consume(gp.SKU);
                    }
                }
                else {
                    Util.Log("*********************************orderInfo is null",true,false,"<color=#ffffff>");
                    // Purchases with no saved record are consumed without telling the server.
                    AndroidInAppPurchaseManager.Client.Consume(gp.SKU);
                }
                // Example: with 3 purchases the counter becomes 3, each consume lowers it, and a
                // new query runs while it stays above 0.
                unconsumedProducts = AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count;
                Util.Log("*********************************************************************************",true,false,"<color=#ffffff>");
                break;
            }
        }

        Util.Log("Connection Response: " + result.Response.ToString() + " " + result.Message,true,false,"<color=#ffffff>");
    }

    public static void OnProductPurchased(BillingResult result)
    {
        if (result.IsSuccess)
        {
            Util.Log("**************************google purchase ok",true,false,"<color=#ffffff>");
            // Order ids without "GPA." count as test purchases for analytics only; they are still
            // saved and sent.
            bGooglePayTest = result.Purchase.OrderId.IndexOf("GPA.") == -1;
            string googleOrderID = result.Purchase.OrderId;
            string sgJson = result.Purchase.OriginalJson;
            string sgToken = result.Purchase.Token;
            string sgSignature = result.Purchase.Signature;
            string sSku = result.Purchase.SKU;
            
            if ( instance == null )
            {
                Util.Log("*************************************************************OnProductPurchased instance is null.",true,false,"<color=#ffffff>");
            }
            // Saves the order snapshot before sending, so a delivery the server never confirms can
            // be resent by a later inventory query.
            instance.AddOrderInfoToList(googleOrderID, instance.curOrderId, instance.curUserID, instance.curPriceID, instance.curPrice.ToString(CultureInfo.InvariantCulture), 
                instance.curGiftPackageID.ToString(), instance.curCount.ToString(), instance.curToUserID.ToString());
            instance.GooglePayCompleted(googleOrderID, sgJson, sSku, sgToken,sgSignature);
            unconsumedProducts++;
            // Consumes right after sending, by SKU, and the counter rises to match the expected
            // consume callback.
            AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
        }
        else {
            Util.Log("****************************************google purchase error:" + result.Message,true,false,"<color=#ffffff>");
            //购买失败
            switch (result.Response)
            {
                // A cancel is only logged; it still reaches BuyFail below.
                case -1005://user cancle
                    Util.Log(" -1005 usercancle",true,false,"<color=#ffffff>");
                    break;
                // Response 7 means the item is already owned, so an inventory query is started and
                // the owned purchase goes through OnRetrieveProductsFinised.
                case 7://already update
                    Util.Log("****************************支付结果2**********************************************",true,false,"<color=#ffffff>");


                    if (result.Purchase != null)
                    {
                        Util.Log("sku:" + result.Purchase.SKU,true,false,"<color=#ffffff>");
                        Util.Log("json:" + result.Purchase.OriginalJson,true,false,"<color=#ffffff>");
                        Util.Log("Token:" + result.Purchase.Token,true,false,"<color=#ffffff>");
                        Util.Log("Signature:" + result.Purchase.Signature,true,false,"<color=#ffffff>");
                    }
                    else {
                        Util.Log("Purchase is null.",true,false,"<color=#ffffff>");
                    }
                    Util.Log("Responese:" + result.Response + " Message:" + result.Message,true,false,"<color=#ffffff>");
                    Util.Log("**************************************************************************",true,false,"<color=#ffffff>");
                    if (!AndroidInAppPurchaseManager.Client.IsProductRetrievingInProcess)
                    {
                        Util.Log("****************************************************************************",true,false,"<color=#ffffff>");
                        Util.Log("RetrieveProducDetails",true,false,"<color=#ffffff>");
                        Util.Log("****************************************************************************",true,false,"<color=#ffffff>");
                        AndroidInAppPurchaseManager.Client.RetrieveProducDetails();

                    }
                    break;
            }
            // Every failure ends the order and reconnects billing if the connection dropped.
            instance.BuyFail();
            CheckGoogleConnect();
        }
    }

    public static void OnProductConsumed(BillingResult result)//BillingResult
    {

        if (result.IsSuccess)
        {
            Util.Log("Consumed ok " + result.Purchase.SKU,true,false,"<color=#ffffff>");

            // The lookup table is created lazily with one entry the first time a consumed purchase
            // has a SKU.
            if ( result.Purchase.SKU != null )
            {
                if ( nr == null )
                {
                    nr = new Dictionary<string, int>(1);
                    nr.Add("CONIS_PACK", 0);
                }
                int no = 0;
                nr.TryGetValue(result.Purchase.SKU, out no);
            }


            // Lowered only on successful consumes; a failed consume leaves the counter and does
            // not query again.
            unconsumedProducts--;
            if ( unconsumedProducts > 0 && !AndroidInAppPurchaseManager.Client.IsProductRetrievingInProcess)
            {
                AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            }

        }
        else {
            Util.Log("Consumed false",true,false,"<color=#ffffff>");
        }
        Util.Log("Purchased Responce: " + result.Response + " " + result.Message,true,false,"<color=#ffffff>");
    }


    protected virtual void GooglePayCompleted(string orderId, string gJson, string gSku, string gToken,string gSignature)
    {
        //Json Base64编码
        gJson = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(gJson));
        gToken = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(gToken));
        gSignature = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(gSignature));
        Util.CallGlobalMethod("sendPorductToServer", gJson, gSku, gToken, gSignature, curGiftPackageID, curCount, curToUserID);

    }


#endregion

    #endregion

    /// <summary>
    /// Called when the server confirms delivery; it clears the busy flag and records the charge
    /// success.
    /// </summary>
    public void BuyOK()
    {
        isPurchasing = false;
        Util.Log("Buy ok ,Get Item Form Server!",true,false,"<color=#ffffff>");

        PayOK(curOrderId, GetPayTypeStr(curPayType), curCurrencyType,(float)curPrice);

    }
    /// <summary>
    /// Clears the busy flag and resets the analytics state; OnProductPurchased calls it on every
    /// billing failure.
    /// </summary>
    public void BuyFail()
    {
        isPurchasing = false;
        PayFail(curOrderId, GetPayTypeStr(curPayType), curCurrencyType, (float)curPrice);
    }
    
    
    
}
