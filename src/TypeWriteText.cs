/*
 * Types dialogue into a UI Text a few characters at a time, after splitting the input on '|' into
 * pages that are shown one after another. SetText stores the pages and three callbacks, then
 * starts the ShowText coroutine. When a page ends, completefun fires; the code then either moves
 * to the next page (firing startnextfun) or, on the last page, fires callback. CompleteText, wired
 * to a button under the parent, first reveals the whole page and on a second press advances or
 * finishes in the same way. All methods share the page index, the string builder and the
 * completion flag, and Init must run first.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;

public class TypeWriteText : MonoBehaviour
{

    private UnityEngine.UI.Text NameText;
    private UnityEngine.UI.Text UIText;
    private string strText = string.Empty;
    private StringBuilder strBuilder;

    /// <summary>
    /// Pages of the current text. An empty page stops advancing, so "a||b" shows only "a".
    /// </summary>
    private string[] textArray;
    private int nIndex;
    private float fTextTime;
    private float fDealyTime;
    private float fCallTime;

    /// <summary>
    /// callback fires once after the last page, completefun after each page, and startnextfun
    /// before each move to a next page.
    /// </summary>
    private System.Action callback;
    private System.Action completefun;
    private System.Action startnextfun;
    /// <summary>
    /// When false, the last page waits for a CompleteText press before callback fires.
    /// </summary>
    private bool bAutoCallBack = true;

    private GameObject BgObj;

    private UnityEngine.UI.Button Msgbtn;

    /// <summary>
    /// True once the current page is fully shown; CompleteText uses it to tell a reveal press from
    /// an advance press.
    /// </summary>
    private bool bCurTextShowComplete = false;
    /// <summary>
    /// Index into textArray of the page being shown. Advancing stops when the next page is missing
    /// or empty.
    /// </summary>
    private int curTextIndex = 0;
    private string strColor;
    private float fStartTime = 0;

    /// <summary>
    /// Runs only once, guarded by UIText, so the button listener is added only once. This object
    /// holds the Text, and its parent is the background that also holds the name label at
    /// "name/Text" and the skip button at "Image".
    /// </summary>
    void Init()
    {
        if (UIText != null)
        {
            return;
        }

        BgObj = transform.parent.gameObject;

        UIText = transform.GetComponent<UnityEngine.UI.Text>();
        NameText = Util.Get<UnityEngine.UI.Text>(transform.parent, "name/Text");

        strBuilder = new StringBuilder();

        Msgbtn = Util.Get<UnityEngine.UI.Button>(transform.parent, "Image");

        if (Msgbtn != null)
        {
            Msgbtn.onClick.AddListener(CompleteText);
        }

    }
    public void SetText(string str, string strname = "", float fDelay = 0.2f, float fShowTime = 0.01f, RectTransform backimg = null, System.Action call = null, float fFunDelay = 0.3f, bool bAuto = true, System.Action completecall = null, System.Action startnextcall = null)
    {
        this.Init();

        this.curTextIndex = 0;
        this.textArray = str.Split('|');
        this.BgObj.SetActive(true);
        // An empty string hides the background and fires the callback stored by an earlier
        // SetText, because the new call is assigned only further down.
        if (str == string.Empty)
        {

            UIText.text = string.Empty;

            this.strText = string.Empty;
            this.textArray = null;

            this.BgObj.SetActive(false);
            if (this.callback != null)
            {
                this.callback();
                this.callback = null;
            }
            return;
        }

        // The background is sized to the first page: a preferred height of 80 gives a height of
        // 100.
        if (backimg != null)
        {
            UIText.text = this.textArray[0];
            Vector2 vSize = backimg.sizeDelta;
            vSize.y = UIText.preferredHeight + 20;
            backimg.sizeDelta = vSize;
        }

        // An empty name leaves the previous name in place.
        if (strname != string.Empty)
        {
            NameText.text = strname;
        }
        completefun = completecall;
        startnextfun = startnextcall;
        this.bAutoCallBack = bAuto;
        this.fDealyTime = fDelay;
        this.callback = call;
        this.fCallTime = fFunDelay;
        this.fTextTime = fShowTime;
        this.gameObject.SetActive(true);
        UIText.text = string.Empty;
        this.strBuilder.Length = 0;
        this.strText = this.textArray[0];
        // Stopping running coroutines before starting makes sure only one ShowText types into the
        // builder.
        this.StopAllCoroutines();
        this.nIndex = 0;
        this.bCurTextShowComplete = false;
        // If an ancestor is still inactive, Unity cannot start a coroutine, so typing waits for
        // StartShow.
        if (this.gameObject.activeInHierarchy)
            this.StartCoroutine(ShowText(true));
        return;
    }

    /// <summary>
    /// Restarts the current page with the initial delay; it is meant to pair with StopShow.
    /// </summary>
    public void StartShow()
    {
        if (this.gameObject.activeInHierarchy)
        {
            // The page types again from its start, so a page stopped by StopShow is not doubled.
            UIText.text = string.Empty;
            this.strBuilder.Length = 0;
            this.StartCoroutine("ShowText", true);
        }
    }
    /// <summary>
    /// Stops typing and any pending page advance or callback wait. The page index stays the same,
    /// so StartShow resumes on the same page.
    /// </summary>
    public void StopShow()
    {
        this.StopAllCoroutines();
    }
    /// <summary>
    /// Types strText into UIText through strBuilder. When bFirst is true, it first waits
    /// fDealyTime, then shows the background and waits another 0.1 s.
    /// </summary>
    IEnumerator ShowText(bool bFirst)
    {
        this.fStartTime = 0;
        if (bFirst)
        {
            yield return new WaitForSeconds(fDealyTime);
            this.BgObj.SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }


        for (int i = 0; i < this.strText.Length; i++)
        {
            // A coloured run is expected as "<color=#RRGGBB>words</color>";
            // each non-space letter is wrapped in its own color tag so the partial text stays
            // valid rich text.
            if (this.strText[i] == '<')
            {
                // Worked example with "<color=#FF0000>ab</color>": '#' is at 7 and '>' at 14, so
                // the colour is FF0000. The next '<' is at 17, which gives the run "ab". i is then
                // set to the closing '>' at 24, and the loop's i++ moves past the tag.
                int nPos = this.strText.IndexOf("#", i);
                int nEndPos = this.strText.IndexOf(">", i);


                this.strColor = this.strText.Substring(nPos + 1, nEndPos - nPos - 1);

                nPos = this.strText.IndexOf("<", nEndPos);
                string str = this.strText.Substring(nEndPos + 1, nPos - nEndPos - 1);
                for (int j = 0; j < str.Length; j++)
                {
                    // Spaces are added bare and without a wait, so only letters take typing time.
                    if (str[j] == ' ')
                    {
                        strBuilder.Append(str[j]);
                    }
                    else
                    {
                        strBuilder.Append("<color=#" + this.strColor + ">" + str[j] + "</color>");
                        UIText.text = strBuilder.ToString();
                        yield return new WaitForSeconds(fTextTime);
                    }
                }
                i = this.strText.IndexOf(">", nPos);
                continue;
            }

            strBuilder.Append(this.strText[i]);
            UIText.text = strBuilder.ToString();

            // Plain characters wait only after indexes 2, 4, 6 and so on: "abcde" shows "abc",
            // waits, shows "de", then waits.
            if (i != 0 && i % 2 == 0)
            {
                yield return new WaitForSeconds(fTextTime);
            }
        }

        // Marks the moment the page finished typing.
        this.fStartTime = Time.time;
        yield return new WaitForSeconds(0.2f);
        this.bCurTextShowComplete = true;
        if (this.completefun != null)
        {
            this.completefun();
        }

        // When more pages follow, the next page is typed after fCallTime, without the initial
        // delay.
        if (this.curTextIndex < textArray.Length - 1 && textArray[curTextIndex + 1] != string.Empty)
        {
            yield return new WaitForSeconds(fCallTime);

            if (this.startnextfun != null)
            {
                this.startnextfun();
            }

            this.curTextIndex += 1;
            this.StopAllCoroutines();
            UIText.text = string.Empty;
            this.strBuilder.Length = 0;
            this.strText = this.textArray[this.curTextIndex];

            this.bCurTextShowComplete = false;
            StartCoroutine(ShowText(false));
        }
        else
        {
            // On the last page, with bAutoCallBack set, callback fires after fCallTime and
            // startnextfun is cleared with it. Otherwise callback waits for CompleteText.
            if (this.callback != null && this.bAutoCallBack == true)
            {
                yield return new WaitForSeconds(fCallTime);
                this.strText = string.Empty;

                this.callback();
                this.callback = null;
                this.startnextfun = null;
            }

            if (this.completefun != null)
            {
                this.completefun = null;
            }

            // startnextfun is still set here only when the automatic callback did not fire; in
            // that case it is called.
            if (this.startnextfun != null)
            {
                this.startnextfun();
            }

        }
        yield break;

    }

    /// <summary>
    /// Waits 0.2 s, then calls completefun once and clears it so it cannot fire again.
    /// </summary>
    IEnumerator DelayToCallCompleteFun()
    {
        yield return new WaitForSeconds(0.2f);
        if (this.completefun != null)
        {
            this.completefun();
            this.completefun = null;
        }
    }

    /// <summary>
    /// Button handler with three outcomes. While typing, it shows the whole page and fires
    /// completefun. Once the page is complete, it moves to the next page like ShowText but without
    /// waiting. On the last page, it fires callback regardless of bAutoCallBack and clears all
    /// three callbacks.
    /// </summary>
    public void CompleteText()
    {
        this.StopAllCoroutines();
        if (strText != string.Empty)
        {
            UIText.text = this.strText;
        }
        // Clearing strText means repeat presses on a finished page do not rewrite UIText.
        strText = string.Empty;
        if (!this.bCurTextShowComplete)
        {
            this.bCurTextShowComplete = true;
            if (this.completefun != null)
            {
                this.completefun();
            }
        }
        else if (this.curTextIndex < textArray.Length - 1 && textArray[curTextIndex + 1] != string.Empty)
        {
            if (this.startnextfun != null)
            {
                this.startnextfun();
            }
            this.curTextIndex += 1;
            UIText.text = string.Empty;
            this.strBuilder.Length = 0;
            this.strText = this.textArray[this.curTextIndex];

            this.bCurTextShowComplete = false;
            StartCoroutine(ShowText(false));
        }
        else
        {
            if (this.callback != null)
            {
                this.callback();
                this.callback = null;
            }

            if (this.completefun != null)
            {
                this.completefun = null;
            }
            if (this.startnextfun != null)
            {
                this.startnextfun = null;
            }

        }
    }





}
