/*
 * Turns a Lua-built table of chat rows into SpecialListMember entries and hands them to the parent
 * UIScrollRect for culling. It also relays chat polling and visibility calls to the Lua module
 * chat_uilist. Both the row list and the scroll rect reference are static, so SetTable reaches a
 * scroll rect only after some UIChatList has run Awake, and the latest Awake decides which one.
 */
using LuaFramework;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIChatList : MonoBehaviour
{
    [HideInInspector]
    public float fMsgInvokeTime = 0.2f;
    protected static UIScrollRect ParentScr = null;  //ScrollRect注视脚本
    public UIChatList()
        : base()
    {

    }

    static Hashtable TableHash = null;
    static List<SpecialListMember> DataList = new List<SpecialListMember>();
    /// <summary>
    /// 一行的高度
    /// </summary>
    static float fHeight = 0f;

    /// <summary>
    /// 设置一行的高度
    /// </summary>
    public static void SetValue(float fValue)
    {
        fHeight = fValue;
    }

    /// <summary>
    /// 把数据按序号插入到list中，并设置到滚动窗口中
    /// </summary>
    /// <param name="hash">以序号为键的ui数据表</param>
    public static void SetTable(Hashtable hash)
    {
        DataList.Clear();
        // Keys are doubles because the table's indices are numbers. Only keys 1 up to the smaller
        // of 20 and hash.Count are read: with 25 entries rows 21 to 25 are dropped, and with keys
        // 1, 2 and 4 key 3 is skipped and key 4 is never reached.
        for (double nkey = 1; nkey <= 20 && nkey < hash.Count + 1; nkey++ )
        {
            if(hash.ContainsKey(nkey))
            {
                Hashtable member = (Hashtable)(hash[nkey]);
                SpecialListMember data = new SpecialListMember();
                foreach (System.Collections.DictionaryEntry entry in member)
                {
                    // Each member table has unique keys, so a row gets at most one child
                    // transform; its UiChatMember may be null, and a key that is not a string
                    // throws InvalidCastException.
                    if ((string)entry.Key == "ChildTrans")
                    {
                        data.ChildList.Add((RectTransform)entry.Value);
                        data.ScrList.Add(((RectTransform)entry.Value).GetComponent<UiChatMember>());
                    }
                    else if ((string)entry.Key == "fHeigth")
                    {
                        data.fHeight = (float)System.Convert.ToDouble(entry.Value);
                    }
                }

                DataList.Add(data);
            }
        }

        if (ParentScr != null)
        {
            // The value set through SetValue becomes the scroll rect's fSpace, the gap before the
            // first row and after each row.
            ParentScr.SetChildList(DataList, fHeight);   //在滚动窗口中设置子UI
            ParentScr.StopMovement();  //停止滚动窗口的动作
        }
    }

    void Awake()
    {
        ParentScr = transform.parent.GetComponent<UIScrollRect>();  //设置滚动窗口

        var luamg = AppFacade.Instance.GetManager<LuaFramework.GameManager>("GameManager");
        string nPlayerID = System.Convert.ToString(luamg.GetUserDataByKey("id"));
        Util.Log(nPlayerID, true);
    }

    public void StartInvoke()
    {
        if (!IsInvoking("ReciveChat"))
        {
            // fMsgInvokeTime is read only here, so changing it while the repeat runs takes effect
            // only after CancelInvoke and a new StartInvoke.
            InvokeRepeating("ReciveChat", 0.5f, fMsgInvokeTime);
        }
    }

    public void CancelInvoke()
    {
        if (IsInvoking("ReciveChat"))
        {
            CancelInvoke("ReciveChat");
        }
    }

    void ReciveChat()
    {
        Util.CallMethod("chat_uilist", "ReciveChat");
    }

    public void SetViewChatMode(bool bValue)
    {
        Util.CallMethod("chat_uilist", "SetViewChatMode", bValue);
    }

    public void SetUIAcitiveByName(string strName, bool bAct)
    {
        Util.CallMethod("chat_uilist", "SetUIActiveByName", strName, bAct);
    }

    public void CheckUP()
    {

    }

    public void CheckDown()
    {

    }
}
