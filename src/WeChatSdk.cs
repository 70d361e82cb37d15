/*
 * Places WeChat app payments: Init stores the app id, merchant id and API key in static fields
 * and, outside the desktop editors, initializes the native Android plugin. Pay goes through the
 * instance set by Init, which starts a coroutine that signs the order fields with MD5, posts them
 * as XML to the configured order URL and parses the XML reply. A successful reply's prepay id is
 * signed again with a new nonce and the caller's timestamp and passed to the native pay call.
 * Reply failures go to errorCallback as codes, and Init must run before Pay, since Instance stays
 * null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

public class WeChatSdk: MonoBehaviour{

    private static string weChatUrl { get { return AppConst.strWeChatOrderURL; } }

    /// <summary>
    /// Known err_code values that callers can compare against what errorCallback receives.
    /// </summary>
    public const string NOAUTH = "NOAUTH";
    public const string NOTENOUGH = "NOTENOUGH";
    public const string ORDERPAID = "ORDERPAID";
    public const string ORDERCLOSED = "ORDERCLOSED";
    public const string SYSTEMERROR = "SYSTEMERROR";
    public const string APPID_NOT_EXIST = "APPID_NOT_EXIST";
    public const string MCHID_NOT_EXIST = "MCHID_NOT_EXIST";
    public const string APPID_MCHID_NOT_MATCH = "APPID_MCHID_NOT_MATCH";
    public const string LACK_PARAMS = "LACK_PARAMS";
    public const string OUT_TRADE_NO_USED = "OUT_TRADE_NO_USED";
    public const string SIGNERROR = "SIGNERROR";
    public const string XML_FORMAT_ERROR = "XML_FORMAT_ERROR";
    public const string REQUIRE_POST_METHOD = "REQUIRE_POST_METHOD";
    public const string POST_DATA_EMPTY = "POST_DATA_EMPTY";
    public const string NOT_UTF8 = "NOT_UTF8";

    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check when nobody has
    /// subscribed.
    /// </summary>
    public static event Action<string> errorCallback = (string a) => { };
    private static Action<string> pr;

    private static string weChatAppId = string.Empty;
    private static string weChatPartnerId = string.Empty;
    private static string weChatAPIKey = string.Empty;

    private static WeChatSdk instance = null;
    public static WeChatSdk Instance { get { return instance; } }

    public static string GetNonceStr()
    {
        byte[] bytes = new byte[4];
        using (var rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(bytes);
        }
        // Four random bytes are reduced to 0..9999 and hashed. For example, 42 becomes the string
        // "42" and then a 32-character uppercase MD5 hex string.
        int number = (int)(BitConverter.ToUInt32(bytes, 0) % 10000);
        string str = MD5Encrypt32(Convert.ToString(number));
        return str;
    }

    public void Init(string appId, string partnerId, string apiKey) 
	{
        // Pay reads this instance, so Pay fails with a null reference until Init has run on some
        // component.
        instance = this;

        weChatAppId = appId;
        weChatPartnerId = partnerId;
        weChatAPIKey = apiKey;

        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
			WeChat.CallStatic("init", appId, partnerId, Activity);
        }
    }

    public void GetPrepayOrderInfo(string body, string outTradeNo, string feeType, int totalFee, string ip, string tradeType, string timeStamp, string weChatNotfiyUrl)
    {

        StartCoroutine(PostOrderInfo(body, outTradeNo, feeType, totalFee, ip, tradeType, timeStamp, weChatNotfiyUrl));
    }

    private IEnumerator PostOrderInfo(string body, string outTradeNo, string feeType, int totalFee, string ip, string tradeType, string timeStamp, string weChatNotfiyUrl) {
        var nonce_str = GetNonceStr();
        // Keys appear in ascending order. The signed values must match the XML fields below
        // exactly, or the server's own signature over the same fields will differ.
        string query = "appid=" + weChatAppId + "&body=" + body + "&fee_type=" + feeType + "&mch_id=" + weChatPartnerId + "&nonce_str=" + nonce_str + "&notify_url=" + weChatNotfiyUrl + "&out_trade_no=" + outTradeNo + "&spbill_create_ip=" + ip + "&total_fee=" + totalFee + "&trade_type=" + tradeType;
        string url = query + "&key=" + weChatAPIKey;
        Debuger.Log("[WeChat]get order url:" + query);
        string sign = MD5Encrypt32(url);

        StringBuilder sb = new StringBuilder();
        sb.Append("<xml>");
        sb.Append("<appid>" + weChatAppId + "</appid>");
        sb.Append("<body>" + body + "</body>");
        sb.Append("<fee_type>" + feeType + "</fee_type>");
        sb.Append("<mch_id>" + weChatPartnerId + "</mch_id>");
        sb.Append("<nonce_str>" + nonce_str + "</nonce_str>");
        sb.Append("<notify_url>" + weChatNotfiyUrl + "</notify_url>");
        sb.Append("<out_trade_no>" + outTradeNo + "</out_trade_no>");
        sb.Append("<spbill_create_ip>" + ip + "</spbill_create_ip>");
        sb.Append("<total_fee>" + totalFee + "</total_fee>");
        sb.Append("<trade_type>" + tradeType + "</trade_type>");
        sb.Append("<sign>" + sign + "</sign>");
        sb.Append("</xml>");
        Debuger.Log("[WeChat]Order info XML:" + sb.ToString());
        WWW www = new WWW(weChatUrl, Encoding.UTF8.GetBytes(sb.ToString()));
        yield return www;

        // Transport failures are only logged and end the coroutine; errorCallback is used only for
        // parsed replies.
        if (www.error != null)
        {
            Debuger.Log("[WeChat]error is rquest prepay order:" + www.error + "  " + query);
            yield break;
        }
        Debuger.Log("[WeChat]request ok prepay order: " + www.text);
        var result = ParseXml(www.text);

        // The reply must contain return_msg, plus result_code and then prepay_id or err_code. A
        // missing key makes the dictionary indexer throw inside the coroutine.
        if (result["return_msg"] != "OK") {
            errorCallback(result["return_msg"]);
        }
        else {
            if (result["result_code"] == "SUCCESS") {
                var nonceStr = GetNonceStr();
                // The client-side signature uses a fresh nonce, the fixed package value Sign=WXPay
                // and the caller's timestamp, again in ascending key order with the API key
                // appended last.
                var signParams = "appid=" + weChatAppId + "&noncestr=" + nonceStr + "&package=Sign=WXPay&partnerid=" + weChatPartnerId + "&prepayid=" + result["prepay_id"] + "&timestamp=" + timeStamp + "&key=" + weChatAPIKey;
                WeChatPay(result["prepay_id"], nonceStr, timeStamp, MD5Encrypt32(signParams));
            }
            else {
                errorCallback(result["err_code"]);
            }
        }
    }

    public static Dictionary<string, string> ParseXml(string xmlString)
    {
        var xdoc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while loading the reply.
        xdoc.XmlResolver = null;
        xdoc.LoadXml(xmlString);
        var node = xdoc.DocumentElement;

        var dictary = new Dictionary<string, string>();
        // Only direct children of the root are read, each flattened to its InnerText; a repeated
        // element name keeps its last value. Empty or malformed text makes LoadXml throw.
        foreach (XmlNode xn in node.ChildNodes)
        {
            dictary[xn.Name] = xn.InnerText;
        }

        return dictary;
    }

    public static void Pay(string body, string outTradeNo, string feeType, int totalFee, string ip, string tradeType, string timeStamp, string weChatNotfiyUrl)
    {
        Instance.GetPrepayOrderInfo(body, outTradeNo, feeType, totalFee, ip, tradeType, timeStamp, weChatNotfiyUrl);
    }

    public static void WeChatPay(string prepayId, string nonceStr, string timeStamp, string sign)
    {

        // In the macOS and Windows editors the native call is skipped, so SingletonHolder and its
        // Java classes are never touched there.
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
			WeChat.CallStatic("pay", prepayId, nonceStr, timeStamp, sign);
        }
    }

    public static string MD5Encrypt32(string value)
    {
        string text = value;
        var md5Hash = new MD5CryptoServiceProvider();
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(text));
        StringBuilder sBuilder = new StringBuilder();

        for (int i = 0; i < data.Length; i++)
        {
            // Each of the 16 hash bytes becomes two lowercase hex digits, for example 0x0A gives
            // "0a", and the whole string is then uppercased to "0A...".
            sBuilder.AppendFormat("{0:x2}", data[i]);
        }
        return sBuilder.ToString().ToUpper();
    }

    protected static AndroidJavaClass WeChat {
		get {
			return SingletonHolder.WeChatclass;
		}
	}
	
	protected static AndroidJavaObject Activity {
		get {
			return SingletonHolder.Activity;
		}
	}

	/// <summary>
	/// The static constructor runs on first access to WeChat or Activity, creating the Java class
	/// handle and fetching the current Unity activity once for all later calls.
	/// </summary>
	private static class SingletonHolder
	{
		public static AndroidJavaClass WeChatclass;
		public static AndroidJavaObject Activity;

		static SingletonHolder ()
		{
			WeChatclass = new AndroidJavaClass("com.soldaren.gs.fj.WeChat");
			
			using (var pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				Activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}
	}
}
