using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List binder on the content of a scroll view. UpdateData takes the rows keyed 1..n; each row is a
/// child node (the first child is the template, cloned when more are needed), and every UIBind
/// child of a row gets "Bind" and then asks for its field with reqUpdateData. Rows past the data
/// count get "Delete". With a SpecialList here under a UIScrollRect, rows are made one at a time
/// as the last one comes into view (CreateNextNode).
/// </summary>
public class UIBindChild_List : UIBindChildBase
{
    protected Hashtable mRows;
    protected int mShowCount;
    protected Dictionary<UIBindListChild_Button, string> mGroups = new Dictionary<UIBindListChild_Button, string>();

    void UpdateData(object data)
    {
        mRows = data as Hashtable;
        if (mRows == null || transform.childCount == 0)
        {
            return;
        }
        mGroups.Clear();
        UIScrollRect scr = transform.parent.GetComponent<UIScrollRect>();
        SpecialList layout = GetComponent<SpecialList>();
        if (scr != null)
        {
            scr.SetList(this);
        }
        int nShow = (scr != null && layout != null) ? Mathf.Min(1, mRows.Count) : mRows.Count;
        for (int i = nShow; i < transform.childCount; i++)
        {
            Transform node = transform.GetChild(i);
            if (i < mShowCount)
            {
                SendToRow(node, "Delete", null);
            }
            node.gameObject.SetActive(false);
        }
        mShowCount = 0;
        while (mShowCount < nShow)
        {
            BindNode(mShowCount++);
        }
        if (layout != null)
        {
            layout.RefreshList(0);
        }
    }

    /// <summary>
    /// Shows and binds the next row while data remain, keeping the scroll position.
    /// </summary>
    public void CreateNextNode()
    {
        if (mRows == null || mShowCount >= mRows.Count)
        {
            return;
        }
        BindNode(mShowCount++);
        SpecialList layout = GetComponent<SpecialList>();
        if (layout != null)
        {
            // SpecialList lays out active children only, so the rows the scroll view hid come back
            // first; the scroll view hides them again after the layout.
            for (int i = 0; i < mShowCount - 1; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            layout.RefreshList(0, 1);
        }
    }

    protected void BindNode(int index)
    {
        Transform node;
        if (index < transform.childCount)
        {
            node = transform.GetChild(index);
        }
        else
        {
            GameObject go = Instantiate(transform.GetChild(0).gameObject) as GameObject;
            node = go.transform;
            node.SetParent(transform, false);
        }
        node.gameObject.SetActive(true);
        SendToRow(node, "Bind", new object[] { transform, node });
    }

    protected void SendToRow(Transform node, string msg, object arg)
    {
        UIBindChildBase[] children = node.GetComponentsInChildren<UIBindChildBase>(true);
        GameObject last = null;
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].gameObject != last && UIAttrBindParent.IsOwner(transform, children[i].transform))
            {
                last = children[i].gameObject;
                last.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// p = { child transform, 0-based row index, key }: answers with the row's value under key.
    /// </summary>
    void reqUpdateData(object[] p)
    {
        int index = System.Convert.ToInt32(p[1]);
        Hashtable row = mRows[(double)(index + 1)] as Hashtable;
        string k = p[2] as string;
        if (row == null || k == null || !row.ContainsKey(k))
        {
            return;
        }
        Transform child = (Transform)p[0];
        Hashtable value = row[k] as Hashtable;
        UIBindListChild_Button button = child.GetComponent<UIBindListChild_Button>();
        if (button != null && value != null && value["group_name"] != null)
        {
            mGroups[button] = value["group_name"].ToString();
        }
        child.SendMessage("UpdateData", row[k], SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// o = { button transform, group name }: the clicked button's attach objects show and those of
    /// the other buttons of its group hide.
    /// </summary>
    void SetGroupState(object[] o)
    {
        Transform btn = (Transform)o[0];
        foreach (KeyValuePair<UIBindListChild_Button, string> g in mGroups)
        {
            // Rows the scroll view hid are reached too, so they show the right state again.
            if (g.Value == (string)o[1])
            {
                UIAttrBindParent.Call(g.Key, "SetAttachState", g.Key.transform == btn);
            }
        }
    }
}
