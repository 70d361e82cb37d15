/*
 * A countdown text built on UIBindChild_Text. UpdateData stores start and end times from a
 * Hashtable, shows the remaining time at once and starts the countdown. Then Update, once per
 * unscaled second, reads the server time from GameManager and rewrites the remaining whole seconds
 * and an optional fill image. When the end is reached it stops and calls call_back by name: into
 * the panel's script when panel is set, globally otherwise. Times are divided by 1000 before
 * formatting, so they are kept in milliseconds.
 */
using System;
using System.Timers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;


public class UIBindChild_TmText : UIBindChild_Text
{
    public Text text;
    public GameObject panel;
    public string call_back;
    public Image Processpic;
    protected long mStartTm;
    protected long mEndTm;
    protected long mTotalTm;
    protected bool bStart = false;
    protected string init_str = "00:00:00";
    protected float lastCheckTM = 0.0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    protected void Update()
    {
        if (!bStart)
        {
            return;
        }
        // Unscaled time keeps the once-a-second refresh running when Time.timeScale is 0.
        if (Time.unscaledTime - lastCheckTM >= 1.0f)
        {
            GameManager mgr = LuaHelper.GetGameManager();
            long curTm = mgr.GetCurServerTime();
            lastCheckTM = Time.unscaledTime;
            long pastTime = (curTm - mStartTm) / 1000 + 1;
            long leftTime = (mEndTm - curTm) / 1000;

            if (leftTime < 0)
            {
                leftTime = 0;
            }
            text.text = MathScr.FormatSconds2(leftTime);
            if (Processpic != null)
            {
                // For example, a 60000 ms total with 15 s left gives 1 - 15 / 60 = 0.75. The float
                // factor makes the division fractional.
                Processpic.fillAmount = (1.0f - leftTime / (mTotalTm * 0.001f));
            }
            // Tested on the raw millisecond difference, so the callback fires only once, when no
            // milliseconds remain, and bStart stops further ticks.
            if (mEndTm - curTm <= 0) //倒计时完后 填充值
            {
                bStart = false;
                if (call_back != null && call_back != string.Empty)
                {
                    if (panel == null)
                    {
                        Util.CallGlobalMethod(call_back);
                    }
                    else
                    {
                        Util.CallMethod(panel.name, call_back);
                    }
                }
            }
        }


    }
    protected void UpdateData(object data)
    {
        Hashtable param = data as Hashtable;
        // Convert.ToInt64 turns a missing key's null into 0.
        long startTm = System.Convert.ToInt64(param["startTm"]);
        this.mStartTm = startTm;
        long endTm = System.Convert.ToInt64(param["endTm"]);
        this.mEndTm = endTm;
        this.mTotalTm = endTm - startTm;
        bStart = true;
        GameManager mgr = LuaHelper.GetGameManager();
        long curTm = mgr.GetCurServerTime();
        lastCheckTM = Time.unscaledTime;
        long pastTime = (curTm - mStartTm) / 1000 + 1;
        long leftTime = (mEndTm - curTm) / 1000;

        if (leftTime < 0)
        {
            leftTime = 0;
        }
        text.text = MathScr.FormatSconds2(leftTime);

        if (param.ContainsKey("color"))
        {
            Color color = (UnityEngine.Color)param["color"];
            text.color = color;
        }
    }
}
