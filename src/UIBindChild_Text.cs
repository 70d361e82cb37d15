/*
 * Writes a value into the Text component on this object. UpdateData takes either a plain value,
 * shown as its string, or a Hashtable with "content", "hide" and "color". For texts named after
 * resources, a changed content is animated with iTween: the object scales up, then a value tween
 * from the old number to the new one calls JumpResouse or JumpNumber on each step. JumpEnd then
 * writes the final string and scales back. The fields str, start, end and onlystr carry state from
 * UpdateData into these callbacks.
 */
using System.Timers;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

public class UIBindChild_Text : UIBindChildBase
{
    //数字变化
    int jumpnu;
    /// <summary>
    /// Last "content" string. JumpEnd writes it as the final text, and JumpResouse copies its
    /// trailing letter.
    /// </summary>
    string str; //存储变化参数
    /// <summary>
    /// The current text with ASCII letters removed, for example "12.5K" becomes "12.5". ResouseJump
    /// parses it as the tween's start.
    /// </summary>
    string start; //变化数字
    /// <summary>
    /// The new content with letters removed, parsed by ResouseJump as the tween's end.
    /// </summary>
    string end; //变化数字
    /// <summary>
    /// String last written by a tween step or by JumpEnd. A new content equal to it starts no
    /// second tween toward the same value.
    /// </summary>
    string onlystr; //防止双重变化

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void Awake()
    {

    }

    protected void UpdateData(object data)
    {
        if (data == null)
        {
            return;
        }
        Text Text = transform.GetComponent<Text>();
        // Without a Text component the call does nothing.
        if (Text == null)
        {
            return;
        }
        int lang = 0;
        if (data.GetType() == typeof(System.Collections.Hashtable))
        {
            Hashtable param = data as Hashtable;
            if (param.ContainsKey("lang"))
            {
                lang = System.Convert.ToInt32(param["lang"]);
            }
            if (param.ContainsKey("content"))
            {
                str = param["content"].ToString();
                start = Regex.Replace(Text.text, "[a-zA-Z]", string.Empty); //移除字母
                end = Regex.Replace(str, "[a-zA-Z]", string.Empty); //移除字母
                
                // The object's name picks the path. For these names, a text that already equals
                // the new content, or reads the listed literal, is set directly. Otherwise a tween
                // starts. Unlisted names always set the text at once.
                if (Text.name == "power")
                {
                    if (Text.text != "0" && Text.text != str)//不做双重变化
                    {
                        if (str != onlystr)
                            ResouseJump();
                    }
                    else
                    {
                        Text.text = str;
                    }
                }
                else if (Text.name == "food")
                {
                    if (Text.text != "999.0K" && Text.text != str)//不做双重变化
                    {
                        if (str != onlystr)
                            ResouseJump();
                    }
                    else
                    {
                        Text.text = str;
                    }
                }
                else if (Text.name == "wood")
                {
                    if (Text.text != "999.0K" && Text.text != str)
                    {
                        if (str != onlystr)
                            ResouseJump();
                    }
                    else
                    {
                        Text.text = str;
                    }
                }
                else if (Text.name == "ore")
                {
                    // Unlike the other names, when the text already equals str nothing is written.
                    // A direct set happens only while the text reads "999.0K".
                    if (Text.text != str)
                    {
                        if (Text.text != "999.0K")
                        {
                            if (str != onlystr)
                                ResouseJump();
                        }
                        else
                        {
                            Text.text = str;
                        }
                    }

                }
                else if (Text.name == "silver")
                {
                    if (Text.text != "999.0K" && Text.text != str)
                    {
                        if(str != onlystr)
                            ResouseJump();
                    }
                    else
                    {
                        Text.text = str;
                    } 
                }
                else if (Text.name == "stone")
                {
                    if (Text.text != "999.0K" && Text.text != str)
                    {
                        if (str != onlystr)
                            ResouseJump();
                    }
                    else
                    {
                        Text.text = str;
                    }
                }
                else if (Text.name == "gold")
                {
                    // Gold uses PowerJumpNumber, which parses the raw text and str rather than the
                    // letter-stripped start and end.
                    if (Text.text != "0" && Text.text != str) //0时不变化
                    {
                        if (str != onlystr)
                            PowerJumpNumber();
                    }
                    else
                    {
                        Text.text = str;
                    }
                }
                else
                {
                    Text.text = str;
                }
            }
            if (param.ContainsKey("hide"))
            {
                bool hide = System.Convert.ToBoolean(param["hide"]);
                // Acts only when the visible state disagrees with the request. IsActive true with
                // hide true deactivates; IsActive false with hide false activates.
                if (Text.IsActive() == hide)
                {
                    Text.gameObject.SetActive(!hide);
                }
            }
            if (param.ContainsKey("color"))
            {
                // A direct cast, so the value must be a boxed UnityEngine.Color.
                Color color = (UnityEngine.Color)param["color"];
                Text.color = color;
            }
        }
        else
        {
            Text.text = System.Convert.ToString(data);
        }
    }

    /// <summary>
    /// 数据变化值传参
    /// </summary>
    public void JumpNumber(float fValue)
    {
        Text Text = transform.GetComponent<Text>();
        // The cast truncates toward zero, so a step value of 12.7 shows "12".
        int value = (int)fValue; //取整
        string strshowvalue = value.ToString();
        Text.text = strshowvalue;
        onlystr = strshowvalue; //标记变化停止数字
    }
    /// <summary>
    /// 数据变化值传参
    /// </summary>
    public void JumpResouse(float fValue)
    {
        Text Text = transform.GetComponent<Text>();
        float value = fValue;
        // For example 1234.56 gives "1234.6". If str ends in a letter such as "K", it becomes
        // "1234.6K".
        string strshowvalue = value.ToString("f1", CultureInfo.InvariantCulture); //保留1位小数点
        string suffix = str.Substring(str.Length-1, 1); //取存储尾部关键字
        char[] buff = suffix.ToCharArray();
        if (char.IsLetter(buff[0]))  //判断是否为字母
        {
            strshowvalue += suffix;
            Text.text = strshowvalue;
        }
        else
        {
            Text.text = strshowvalue;
        }
        onlystr = strshowvalue; //标记变化停止数字
    }

    /// <summary>
    /// 实价数字变化
    /// </summary>
    public void PowerJumpNumber()
    {
        Text Text = transform.GetComponent<Text>();

        float start = 0.0f;
        float end = 0.0f;
        // Text that does not parse leaves the out value at 0, so the tween then starts or ends at
        // 0.
        float.TryParse(Text.text, out start); //数据
        float.TryParse(str, out end);

        // Cancels any running scale or value tween on this object, so a new change restarts from
        // its own start value instead of overlapping.
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "islocal", true, "delay", 0.1f, "time", 0.2f, "easetype", iTween.EaseType.linear));
        // The scale-up runs from 0.1 s to 0.3 s. The value tween starts at 0.3 s and lasts 0.5 s,
        // calling JumpNumber each step and JumpEnd at the end.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", start, "to", end, "delay", 0.3f, "time", 0.5f, "onupdate", "JumpNumber", "onupdatetarget", this.gameObject, "oncomplete", "JumpEnd", "oncompleteparams", "end", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// 实价数字变化
    /// </summary>
    public void ResouseJump()
    {
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "islocal", true, "delay", 0.1f, "time", 0.2f, "easetype", iTween.EaseType.linear));
        // float.Parse reads the point as the decimal mark whatever the device's locale, and throws
        // if the text still holds something other than a number once letters are removed, for
        // example an empty string.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", float.Parse(start, CultureInfo.InvariantCulture), "to", float.Parse(end, CultureInfo.InvariantCulture), "delay", 0.3f, "time", 0.5f, "onupdate", "JumpResouse", "onupdatetarget", this.gameObject, "oncomplete", "JumpEnd", "oncompleteparams", "end", "oncompletetarget", this.gameObject));
    }
    public void JumpEnd()
    {
        Text Text = transform.GetComponent<Text>();
        Text.text = str;
        // Returns to scale 1 over 0.3 s with a bounce, after the text has been set to the exact
        // final string.
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBounce));
        onlystr = str; //标记变化停止数字
    }

}
