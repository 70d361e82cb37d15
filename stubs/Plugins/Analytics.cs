// Stand-in for the analytics, support and notification SDKs (TalkingData Game Analytics, ReYun tracking, TUNE, Helpshift,
// the Facebook Unity SDK, the local-notification plugin): each keeps what it is told in the process, in a static
// list of call lines, and sends nothing out.
using System.Collections.Generic;
using UnityEngine;

public static class TalkingDataGA
{
    public static readonly List<string> Calls = new List<string>();
    public static void OnStart(string appId, string channel) { Calls.Add("OnStart " + appId + " " + channel); }
    public static void OnEnd() { Calls.Add("OnEnd"); }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Calls.Add("SetAccount " + accountId);
        return new TDGAAccount();
    }
    public void SetLevel(int level) { TalkingDataGA.Calls.Add("Account.SetLevel " + level); }
    public void SetAccountName(string name) { TalkingDataGA.Calls.Add("Account.SetAccountName " + name); }
    public void SetGameServer(string server) { TalkingDataGA.Calls.Add("Account.SetGameServer " + server); }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int number, double price) { TalkingDataGA.Calls.Add("Item.OnPurchase " + item + " " + number + " " + price); }
    public static void OnUse(string item, int number) { TalkingDataGA.Calls.Add("Item.OnUse " + item + " " + number); }
}

public static class TDGAMission
{
    public static void OnBegin(string mission) { TalkingDataGA.Calls.Add("Mission.OnBegin " + mission); }
    public static void OnCompleted(string mission) { TalkingDataGA.Calls.Add("Mission.OnCompleted " + mission); }
    public static void OnFailed(string mission, string cause) { TalkingDataGA.Calls.Add("Mission.OnFailed " + mission + " " + cause); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double amount, string currency, double virtualAmount, string payType)
    {
        TalkingDataGA.Calls.Add("OnChargeRequest " + orderId + " " + iapId + " " + amount + " " + currency + " " + virtualAmount + " " + payType);
    }
    public static void OnChargeSuccess(string orderId) { TalkingDataGA.Calls.Add("OnChargeSuccess " + orderId); }
}

public static class ReYunTrack
{
    public static readonly List<string> Calls = new List<string>();
    public static void initWithKeyAndChannelId(string appKey, string channelId) { Calls.Add("init " + appKey + " " + channelId); }
    public static void setLoginSuccessBusiness(string accountId) { Calls.Add("login " + accountId); }
    public static void setRegisterWithAccountID(string accountId) { Calls.Add("register " + accountId); }
    public static void setPaymentStart(string order, string payType, string currency, float amount) { Calls.Add("paymentStart " + order + " " + payType + " " + currency + " " + amount); }
    public static void setPayment(string order, string payType, string currency, float amount) { Calls.Add("payment " + order + " " + payType + " " + currency + " " + amount); }
    public static void setEvent(string name) { Calls.Add("event " + name); }
    public static void exitSdk() { Calls.Add("exit"); }
    public static void setPrintLog(bool print) { Calls.Add("printLog " + print); }
}

public static class TuneSdk
{
    public static readonly List<string> Calls = new List<string>();
    public static void Login(string uid, string s1, string s2, string s3, string s4, string s5, string s6, int n1, int n2, int n3, int n4) { Calls.Add("Login " + uid); }
    public static void Registration(string uid, string s1, string s2, string s3, string s4, string s5, string s6, int n1, int n2, int n3, int n4) { Calls.Add("Registration " + uid); }
    public static void Purchase(string priceId, float revenue, int count, string orderId, float price, string currency, string uid, string s1, string s2, string s3, int n1, int n2, int n3)
    {
        Calls.Add("Purchase " + priceId + " " + revenue + " " + count + " " + orderId + " " + price + " " + currency + " " + uid);
    }
}

/// <summary>Notifications that were asked for and not cleared, in the order sent.</summary>
public static class LocalNotification
{
    public static readonly List<string> Pending = new List<string>();
    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
    {
        Pending.Add(id + " " + delay + " " + title + " " + message);
    }
    public static void ClearNotifications() { Pending.Clear(); }
}

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static readonly HelpshiftSdk instance = new HelpshiftSdk();
        public static HelpshiftSdk getInstance() { return instance; }
        public string Name, Email;
        public int FAQsShown;
        public void setNameAndEmail(string name, string email) { Name = name; Email = email; }
        /// <summary>
        /// The Helpshift SDK opens its FAQ screen here; this stub only counts the call in FAQsShown
        /// and opens nothing, just as setNameAndEmail only keeps the two strings.
        /// </summary>
        public void showFAQs() { FAQsShown++; }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    /// <summary>There is no Facebook here: init completes at once, and every login answers with an error.</summary>
    public static class FB
    {
        public static readonly List<string> Calls = new List<string>();

        /// <summary>
        /// onHideUnity is never called in this stub, while the Facebook SDK calls it when its own
        /// interface covers or uncovers the game, and onInitComplete runs before Init returns.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Calls.Add("Init");
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Calls.Add("LogInWithReadPermissions " + string.Join(",", permissions));
            if (callback != null) callback(new LoginResult());
        }

        /// <summary>
        /// Error is always set and Cancelled is always false, so a caller that checks Cancelled
        /// before Error ends up on its error path and never gets a token.
        /// </summary>
        class LoginResult : ILoginResult
        {
            public string Error { get { return "Facebook is not available"; } }
            public bool Cancelled { get { return false; } }
            public string RawResult { get { return string.Empty; } }
        }
    }
}
