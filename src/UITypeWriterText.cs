/*
 * A UI Text that reveals any text assigned to it letter by letter. Assigning text only stores it
 * and raises bStartShow. The next Update schedules DelayShowText after delayTime, which starts the
 * ShowText coroutine that appends one character to base.text every deltaTime. Layout sizes come
 * from the full text throughout, SetTextAllShow skips to the end, and IsShowDone reports whether
 * the whole text is shown.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 示路文字组件
/// </summary>
public class UITypeWriterText : Text
{

    /// <summary>
    /// delayTime is the pause before typing begins; deltaTime is the pause after each shown
    /// character.
    /// </summary>
    public float delayTime = 0.01f;
    public float deltaTime = 0.01f;

    private string allText = string.Empty;
    private StringBuilder strBuilder;
    private string curcolor = string.Empty;
    /// <summary>
    /// False from an assignment until typing ends or SetTextAllShow runs; OnDisable uses it to
    /// decide whether to set the text again.
    /// </summary>
    private bool isDone = true;
    private bool bStartShow = false;


    protected override void Awake()
    {
        strBuilder = new StringBuilder();
        base.Awake();
    }

    /// <summary>
    /// Several assignments within one frame lead to one scheduled start, which uses the last text.
    /// </summary>
    void Update()
    {
        if (bStartShow == true)
        {
            Invoke("DelayShowText", delayTime);
            bStartShow = false;
        }

    }


    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            // A new text ends the typing, or the pending start, of the one before.
            StopAllCoroutines();
            CancelInvoke("DelayShowText");
            allText = value;
            strBuilder.Length = 0;
            base.text = string.Empty;
            bStartShow = true;
            isDone = false;
        }
    }

    /// <summary>
    /// 文本显示区域高度
    /// </summary>
    public override float preferredHeight
    {
        // Measures the full text by swapping it into base.text and back, so layouts get the final
        // size while only part of the text is shown.
        get
        {
            string old = base.text;
            base.text = allText;
            float preferredHeight = base.preferredHeight;
            base.text = old;
            return preferredHeight;
        }
    }


    /// <summary>
    /// 文本显示区域宽度
    /// </summary>
    public override float preferredWidth
    {
        get
        {
            string old = base.text;
            base.text = allText;
            float preferredWidth = base.preferredWidth;
            base.text = old;
            return preferredWidth;
        }
    }


    /// <summary>
    /// 禁用
    /// </summary>
    protected override void OnDisable()
    {
        // Cancels a pending start so typing does not begin while disabled; a text not yet shown
        // whole is set again, so it types from its start once enabled.
        CancelInvoke("DelayShowText");
        if (!isDone) text = allText;
        base.OnDisable();
    }

    /// <summary>
    /// 延迟显示文字
    /// </summary>
    void DelayShowText()
    {
        StopAllCoroutines();
        StartCoroutine(ShowText());
    }


    /// <summary>
    /// 是否显示结束
    /// </summary>
    public bool IsShowDone()
    {
        return isDone;
    }


    /// <summary>
    /// 直接显示完
    /// </summary>
    public void SetTextAllShow()
    {
        StopAllCoroutines();
        CancelInvoke("DelayShowText");
        bStartShow = false;
        base.text = allText;
        isDone = true;
    }


    IEnumerator ShowText()
    {

        for (int i = 0; i < allText.Length; i++)
        {
            // Coloured runs are parsed as "<color=#RRGGBB>words</color>". Each letter is wrapped
            // in its own tag so the partial string stays valid rich text, and spaces are added
            // without a wait.
            if (allText[i] == '<')
            {
                int nPos = allText.IndexOf("#", i);
                int nEndPos = allText.IndexOf(">", i);


                curcolor = allText.Substring(nPos + 1, nEndPos - nPos - 1);

                nPos = allText.IndexOf("<", nEndPos);
                string str = allText.Substring(nEndPos + 1, nPos - nEndPos - 1);
                for (int j = 0; j < str.Length; j++)
                {
                    if (str[j] == ' ')
                    {
                        strBuilder.Append(str[j]);
                    }
                    else
                    {
                        strBuilder.Append("<color=#" + this.curcolor + ">" + str[j] + "</color>");
                        base.text = strBuilder.ToString();
                        yield return new WaitForSeconds(deltaTime);
                    }
                }
                i = allText.IndexOf(">", nPos);
                continue;
            }

            // Every plain character waits deltaTime: at 0.01 s, a 100-character text takes at
            // least 1 s.
            strBuilder.Append(allText[i]);
            base.text = strBuilder.ToString();

            yield return new WaitForSeconds(deltaTime);
        }


        isDone = true;
    }

}
