/*
 * A list-item button. On click it finds the first button group whose group_flag equals the current
 * status. It calls that group's call_back by name with eight stored parameters, on the group's
 * panel script or globally. When a group name is set, it first tells the base parent through
 * SetGroupState. Bind reports this item's index and key to the base parent through reqUpdateData.
 * UpdateData then stores parameters, status, click delay, group name and sounds. It shows only the
 * objects of groups matching the status and hands the sounds to the first button component found.
 */
using LuaFramework;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Button : UIBindChildBase
{
    protected Transform mNodeParent;
    /// <summary>
    /// While true and click_delay is positive, clicks are ignored. Update clears it once
    /// click_delay unscaled seconds have passed since last_click_tm.
    /// </summary>
    protected bool click_locked;
    protected float last_click_tm;

    object param1;
    object param2;
    object param3;
    object param4;
    object param5;
    object param6;
    object param7;
    object param8;
    /// <summary>
    /// Compared with each group's group_flag, both to pick the click callback and to choose which
    /// group objects are shown.
    /// </summary>
    string status;
    string group_name = string.Empty;

    UIButton UIbtn;
    UIButton1 UIbtn1;
    UIButton2 UIbtn2;
    UINormalButton normalBtn;

    public List<GroupArray> button_groups = new List<GroupArray>();
    /// <summary>
    /// Objects switched on or off by group state: at UpdateData through "init_state", or through
    /// SetAttachState.
    /// </summary>
    public List<GameObject> attach = new List<GameObject>();
    public int group_index = -1;
    /// <summary>
    /// A value of zero or less disables click throttling.
    /// </summary>
    public float click_delay = -1.0f;

    /// <summary>
    /// Default press sound name. UpdateData can replace it, and a replacement persists across later
    /// calls that omit "down".
    /// </summary>
    string strDownSound = "btn_dianji";
    string strUpSound = string.Empty;
    void Start()
    {

    }

    void Update()
    {
        if (click_delay > 0.0f && click_locked)
        {
            float tm = Time.unscaledTime;
            // For example, a delay of 0.5 with a click at 3.0 unlocks on the first frame at or
            // after 3.5.
            if (tm - last_click_tm >= click_delay)
            {
                click_locked = false;
            }
        }
    }
    void Awake()
    {
        Button btn = transform.GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(delegate()
            {
                // The lock is taken before the group search, so a click matching no group still
                // starts the delay.
                if (click_delay > 0.0f)
                {
                    if (click_locked)
                    {
                        return;
                    }
                    click_locked = true;
                    last_click_tm = Time.unscaledTime;
                }
                for (int i = 0; i < button_groups.Count; ++i)
                {
                    if (button_groups[i].group_flag == status)
                    {
                        // Sent for every matching group reached in the loop. A matching group with
                        // an empty callback sends it without stopping the search.
                        if (group_name != null && group_name != string.Empty)
                        {
                            object[] o = new object[2] { transform, group_name };
                            mBaseParent.SendMessage("SetGroupState", o, SendMessageOptions.DontRequireReceiver);
                        }
                        if (button_groups[i].call_back != null)
                        {
                            if (button_groups[i].call_back != string.Empty)
                            {
                                if (button_groups[i].panel != null)
                                {
                                    Util.CallMethod(button_groups[i].panel.name, button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                                }
                                else
                                {
                                    Util.CallGlobalMethod(button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                                }
                                // Stops at the first matching group that has a non-empty callback,
                                // so later groups with the same flag never fire.
                                break;
                            }
                        }
                    }
                }
            });
        }

        // Only the first component found, in the order UIButton, UIButton1, UIButton2,
        // UINormalButton, receives the sounds.
        UIbtn = transform.GetComponent<UIButton>();
        UIbtn1 = transform.GetComponent<UIButton1>();
        UIbtn2 = transform.GetComponent<UIButton2>();
        normalBtn = transform.GetComponent<UINormalButton>();
        if (UIbtn != null)
        {
            UIbtn.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn1 != null)
        {
            UIbtn1.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn2 != null)
        {
            UIbtn2.SetBtnSound(strDownSound, strUpSound);
        }
        else if (normalBtn != null)
        {
            normalBtn.SetBtnSound(strDownSound, strUpSound);
        }

    }
    //触发按钮监听
    public void CallBtnListen()
    {
        // Runs the same group search and callback as a click, but ignores click_delay and the
        // click lock.
        for (int i = 0; i < button_groups.Count; ++i)
        {
            if (button_groups[i].group_flag == status)
            {
                if (group_name != null && group_name != string.Empty)
                {
                    object[] o = new object[2] { transform, group_name };
                    mBaseParent.SendMessage("SetGroupState", o, SendMessageOptions.DontRequireReceiver);
                }
                if (button_groups[i].call_back != null)
                {
                    if (button_groups[i].call_back != string.Empty)
                    {
                        if (button_groups[i].panel != null)
                        {
                            Util.CallMethod(button_groups[i].panel.name, button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                        }
                        else
                        {
                            Util.CallGlobalMethod(button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                        }
                        break;
                    }
                }
            }
        }
    }
    void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        // Extra entries are strings holding a 1-based index, so "3" sends 2. Without them, the
        // node parent's 0-based sibling index is sent.
        if (o.Length > 2)
        {
            int index;
            // Falls back to o[3], if given, when o[2] is not a number; if none parses, the index
            // is 0 and -1 is sent.
            if (!int.TryParse((string)o[2], out index) && o.Length > 3)
            {
                int.TryParse((string)o[3], out index);
            }
            object[] p = new object[3]{ transform,  index - 1, key };
            mBaseParent.SendMessage("reqUpdateData", p, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            object[] p = new object[3] { transform, mNodeParent.GetSiblingIndex(), key };
            mBaseParent.SendMessage("reqUpdateData", p, SendMessageOptions.DontRequireReceiver);
        }
    }
    void UpdateData(object data)
    {
        Hashtable param = (Hashtable)data;
        // The Hashtable indexer returns null for absent keys, so missing parameters become null.
        param1 = param["param1"];
        param2 = param["param2"];
        param3 = param["param3"];
        param4 = param["param4"];
        param5 = param["param5"];
        param6 = param["param6"];
        param7 = param["param7"];
        param8 = param["param8"];
        if (param["state"] != null)
        {
            status = param["state"].ToString();
        }
        else
        {
            status = string.Empty;
        }
        // Changed only when given, so an earlier click delay remains otherwise.
        if (param["click_delay"] != null)
        {
            click_delay = (float)System.Convert.ToDouble(param["click_delay"]);
        }
        if (param.ContainsKey("group_name"))
        {
            if (param["group_name"] != null)
            {
                group_name = param["group_name"].ToString();
                // With a group name, the attached objects take "init_state" when present and are
                // hidden when it is absent.
                if (param.ContainsKey("init_state") && param["init_state"] != null)
                {
                    bool active = System.Convert.ToBoolean(param["init_state"]);
                    for (int i = 0; i < attach.Count; ++i)
                    {
                        attach[i].SetActive(active);
                    }
                }
                else
                {
                    for (int i = 0; i < attach.Count; ++i)
                    {
                        attach[i].SetActive(false);
                    }
                }
            }
            else
            {
                // A null or absent group name clears it, so clicks stop sending SetGroupState.
                group_name = string.Empty;
            }
        }
        else
        {
            group_name = string.Empty;
        }

        //筛选不合格group  设置关闭物体
        for (int i = 0; i < button_groups.Count; i++)
        {
            if (status != button_groups[i].group_flag)
            {
                for (int j = 0; j < button_groups[i].group_obj.Length; j++)
                {
                    if (button_groups[i].group_obj[j] != null)
                    {
                        button_groups[i].group_obj[j].SetActive(false);
                    }
                }
            }
        }

        //筛选合格group  设置开启物体
        for (int i = 0; i < button_groups.Count; i++)
        {
            if (status == button_groups[i].group_flag)
            {
                for (int j = 0; j < button_groups[i].group_obj.Length; j++)
                {
                    if (button_groups[i].group_obj[j] != null)
                    {
                        button_groups[i].group_obj[j].SetActive(true);
                    }
                }
            }
        }
        if (param.ContainsKey("down"))
        {
            strDownSound = param["down"].ToString();
        }
        if (param.ContainsKey("up"))
        {
            strUpSound = param["up"].ToString();
        }

        // Reapplies the sounds to the same first-found component as in Awake, after any "down" or
        // "up" changes.
        if (UIbtn != null)
        {
            UIbtn.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn1 != null)
        {
            UIbtn1.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn2 != null)
        {
            UIbtn2.SetBtnSound(strDownSound, strUpSound);
        }
        else if (normalBtn != null)
        {
            normalBtn.SetBtnSound(strDownSound, strUpSound);
        }
    }
    void Delete()
    {
        // Hides the node parent rather than destroying it.
        mNodeParent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sets every attached object to the given active state, with no check for null entries.
    /// </summary>
    void SetAttachState(bool active)
    {
        for (int i = 0; i < attach.Count; ++i)
        {
            attach[i].SetActive(active);
        }
    }
}
