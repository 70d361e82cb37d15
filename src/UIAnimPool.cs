/*
 * Panel show and hide animations driven by iTween, sharing one base class whose virtual methods do
 * nothing and whose ValueChange writes tween values to the CanvasGroup alpha. UIAnima1 fades the
 * panel and pops its scale in two steps, with the second step started by the TimerManager.
 * UIAnima2 drops three button-and-picture pairs from a raised position into place. UIAnima3 hands
 * the motion to ChildMoveAnima components on its direct children. Each subclass sets itself up on
 * first use, and its flags and iTween.Stop calls decide which of an overlapping show and hide
 * wins. iTween calls ValueChange and the completion methods by their name strings, so renaming
 * those methods breaks the animations.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaFramework;
public class UIAnimCommpont : MonoBehaviour
{
    protected GameObject Uiobj;
    protected Transform trans;
    protected CanvasGroup UiGroup;
    protected TimerManager timeager;

    public virtual void HideAnima()
    {
    }

    public virtual void PlayAnima()
    {

    }

    public virtual void ActObj(bool bAct)
    {

    }

    /// <summary>
    /// Target of the "ValueChange" update messages; it does nothing when the panel has no
    /// CanvasGroup.
    /// </summary>
    protected void ValueChange(float fValue)
    {
        if (UiGroup == null)
        {
            return;
        }

        UiGroup.alpha = fValue;
    }
}

public class UIAnima1 : UIAnimCommpont
{

    /// <summary>
    /// A show starts at scale 0.9, overshoots to 1.05 in fScaleTime (0.05 s), then settles to 1 in
    /// the remaining 0.15 s of fTotalTime.
    /// </summary>
    private Vector3 vOrignalScale = new Vector3(0.9f, 0.9f, 0.9f);
    private Vector3 vBig = new Vector3(1.05f, 1.05f, 1.05f);
    private float fTotalTime = 0.2f;
    private float fScaleTime = 0.05f;
    private bool bPlay = false;

    /// <summary>
    /// A hide first takes a 0.1 s step to scale one, then scales to (1.2, 2, 1) while fading out
    /// over fTotalTimeByClose (0.4 s).
    /// </summary>
    private Vector3 vCloseScale = new Vector3(1.2f, 2f, 1f);
    private Vector3 vBigByClose = Vector3.one;
    private float fTotalTimeByClose = 0.4f;
    private float fScaleTimeByClose = 0.1f;
    /// <summary>
    /// True while a hide runs. The hide's delayed second scale step runs only while this is still
    /// true.
    /// </summary>
    private bool bClose = false;

    /// <summary>
    /// true runs the show animation; false deactivates the object at once with no hide animation.
    /// Without a CanvasGroup, true leaves the object as it is.
    /// </summary>
    public override void ActObj(bool bAct)
    {
        if (bAct)
        {
            Init();
            if (UiGroup == null)
            {
                return;
            }
            this.gameObject.SetActive(true);
            PlayAnima();

        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Set-up guarded by Uiobj. It also starts all timers on the shared TimerManager so the delayed
    /// scale steps fire.
    /// </summary>
    void Init()
    {
        if (Uiobj != null)
        {
            return;
        }

        timeager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        timeager.StartAllTimer();
        Uiobj = gameObject;
        trans = transform;
        UiGroup = trans.GetComponent<CanvasGroup>();
    }

    public override void HideAnima()
    {
        Init();
        if (UiGroup == null)
        {
            return;
        }

        // Keeps the second step's time positive: a total shorter than the 0.1 s step becomes 0.2
        // s.
        if (fTotalTimeByClose < fScaleTimeByClose)
        {
            fTotalTimeByClose = fScaleTimeByClose + 0.1f;
        }

        // Stopping running tweens first lets a hide cut a show short and start from a known state:
        // alpha 1 and scale one.
        iTween.Stop(Uiobj);
        bClose = true;
        UiGroup.alpha = 1;
        trans.localScale = Vector3.one;
        // onupdatetarget sends ValueChange to this object. When the 0.4 s fade ends, HideComlete
        // deactivates the object and restores scale one for the next show.
        iTween.ValueTo(Uiobj, iTween.Hash(
            "onupdate", "ValueChange",
            "from", 1f,
            "to", 0f,
            "time", fTotalTimeByClose,
            "onupdatetarget", this.gameObject,
            "oncomplete", "HideComlete"));

        iTween.ScaleTo(Uiobj, iTween.Hash(
            "scale", vBigByClose,
            "time", fScaleTimeByClose,
            "islocal", true
        ));

        // The second scale step starts when the first ends, timed by the timer manager rather than
        // chained through iTween; a PlayAnima in between cancels it.
        timeager.Add(fScaleTimeByClose, p =>
        {
            if (!bClose)
            {
                return;
            }
            iTween.ScaleTo(Uiobj, iTween.Hash(
                "scale", vCloseScale,
                "islocal", true,
                "time", fTotalTimeByClose - fScaleTimeByClose
            ));
        }, null);
    }

    void StartComlete()
    {

    }

    void HideComlete()
    {
        Uiobj.SetActive(false);
        trans.localScale = Vector3.one;
    }

    public override void PlayAnima()
    {
        Init();
        if (UiGroup == null)
        {
            return;
        }

        // With the defaults (0.2 s total, 0.05 s step) nothing changes here, and the settle step
        // takes 0.2 − 0.05 = 0.15 s.
        if (fTotalTime < fScaleTime)
        {
            fTotalTime = fScaleTime + 0.1f;
        }

        iTween.Stop(Uiobj);
        // Clearing bClose stops a pending hide's second scale step from firing after this show
        // begins.
        bClose = false;
        Uiobj.SetActive(true);
        trans.localScale = vOrignalScale;
        UiGroup.alpha = 0;
        iTween.ValueTo(Uiobj, iTween.Hash(
            "onupdate", "ValueChange",
            "from", 0f,
            "to", 1f,
            "time", fTotalTime,
            "onupdatetarget", this.gameObject));

        iTween.ScaleTo(Uiobj, iTween.Hash(
            "scale", vBig,
            "time", fScaleTime,
            "islocal", true
        ));

        // After fScaleTime, the timer settles the scale from the 1.05 overshoot back to one.
        timeager.Add(fScaleTime, p =>
        {
            iTween.ScaleTo(Uiobj, iTween.Hash(
                "scale", Vector3.one,
                "islocal", true,
                "time", fTotalTime - fScaleTime
            ));
        }, null);

    }

    /// <summary>
    /// Replaces the base ValueChange for this class and does not check UiGroup; tweens are started
    /// only after the UiGroup checks in PlayAnima and HideAnima.
    /// </summary>
    void ValueChange(float fValue)
    {
        UiGroup.alpha = fValue;
    }
}

public class UIAnima2 : UIAnimCommpont
{
    /// <summary>
    /// Raised start positions, one per pair, all at local (-10, 100, 0). Pairs fall from here on
    /// show and return here on hide.
    /// </summary>
    private Vector3[] vecArray;
    private Vector3[] vOrignalPos;
    /// <summary>
    /// Fall time per pair is 0.35 s; the hide's second lift takes half of that, 0.175 s.
    /// </summary>
    private float[] fDownTime;
    private float fLoopTime;
    /// <summary>
    /// Six objects: each even index is a button and the following odd index is its picture. Both
    /// members of a pair share one target position.
    /// </summary>
    private GameObject[] ChildObj;
    private float fTotalTime;

    private bool bPlayHideAnima = false;
    private bool bPlayAnim = false;

    /// <summary>
    /// Set-up guarded by Uiobj. It expects a child "3" holding Button31 to Button33 and
    /// pic_Button31 to pic_Button33. Each pair's rest position is read from the button, so the
    /// picture is moved to the button's spot.
    /// </summary>
    void Init()
    {
        if (Uiobj != null)
        {
            return;
        }

        vecArray = new Vector3[3];
        vecArray[0] = new Vector3(-10, 100, 0);
        vecArray[1] = new Vector3(-10, 100, 0);
        vecArray[2] = new Vector3(-10, 100, 0);

        fDownTime = new float[3];
        fDownTime[0] = 0.35f;
        fDownTime[1] = 0.35f;
        fDownTime[2] = 0.35f;
        fLoopTime = 0.05f;

        fTotalTime = 0.6f;

        timeager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        timeager.StartAllTimer();
        Uiobj = gameObject;
        trans = transform;
        UiGroup = trans.GetComponent<CanvasGroup>();
        Transform BtnParent = trans.FindChild("3");
        ChildObj = new GameObject[6];
        vOrignalPos = new Vector3[3];
        for (int i = 0; i < 3; i++)
        {
            ChildObj[i * 2] = BtnParent.FindChild("Button3" + (i + 1).ToString()).gameObject;
            ChildObj[i * 2 + 1] = BtnParent.FindChild("pic_Button3" + (i + 1).ToString()).gameObject;
            vOrignalPos[i] = ChildObj[i * 2].transform.localPosition;
        }
    }

    /// <summary>
    /// bPlayAnim is cleared before the guard so that a show is possible after any hide. A second
    /// hide while one is running does nothing.
    /// </summary>
    public override void HideAnima()
    {
        Init();
        bPlayAnim = false;
        if (bPlayHideAnima)
        {
            return;
        }

        if (UiGroup == null)
        {
            return;
        }

        bPlayHideAnima = true;

        UiGroup.alpha = 1;
        iTween.Stop(Uiobj);
        // With no onupdatetarget, ValueChange goes to Uiobj, which is this object. HideComplete
        // deactivates it after 0.2 s.
        iTween.ValueTo(Uiobj, iTween.Hash(
            "onupdate", "ValueChange",
            "from", 1f,
            "to", 0f,
            "time", 0.2f,
            "oncomplete", "HideComplete"));
        for (int i = 0; i < 3; i++)
        {
            Vector3 vTempPos = vecArray[i];
            iTween.Stop(ChildObj[i * 2]);
            iTween.Stop(ChildObj[i * 2 + 1]);
            // The completion method name is built from i, so UpComplete0 to UpComplete2 must exist
            // for the three pairs. Uiobj receives the call with the moved child as its parameter.
            iTween.MoveTo(ChildObj[i * 2],
                iTween.Hash("position", vTempPos,
                "islocal", true,
                "time", fLoopTime,
                "oncompletetarget", Uiobj,
                "oncomplete", "UpComplete" + i,
                "oncompleteparams", ChildObj[i * 2],
                "easetype", iTween.EaseType.easeInOutQuint
                )
            );
            iTween.MoveTo(ChildObj[i * 2 + 1],
                iTween.Hash("position", vTempPos,
                "islocal", true,
                "time", fLoopTime,
                "oncompletetarget", Uiobj,
                "oncomplete", "UpComplete" + i,
                "oncompleteparams", ChildObj[i * 2 + 1],
                "easetype", iTween.EaseType.easeInOutQuint
                )
            );
        }
    }

    void HideComplete()
    {
        Uiobj.SetActive(false);
        bPlayHideAnima = false;
    }

    /// <summary>
    /// A show during a hide clears the hide flag, and the iTween.Stop below stops the hide's fade,
    /// so HideComplete does not deactivate the panel.
    /// </summary>
    public override void PlayAnima()
    {
        Init();
        Uiobj.SetActive(true);
        bPlayHideAnima = false;
        if (bPlayAnim)
        {
            return;
        }

        bPlayAnim = true;
        if (UiGroup == null)
        {
            return;
        }

        this.transform.localScale = Vector3.one;
        UiGroup.alpha = 0;
        iTween.Stop(Uiobj);
        iTween.ValueTo(Uiobj, iTween.Hash(
            "onupdate", "ValueChange",
            "from", 0f,
            "to", 1f,
            "time", fTotalTime,
            "oncomplete", "StartComlete"));

        for (int i = 0; i < 3; i++)
        {
            // Each pair is snapped to its raised position first, so the fall always starts from
            // the same place however far a hide had got.
            ChildObj[i * 2].transform.localPosition = vecArray[i];
            ChildObj[i * 2 + 1].transform.localPosition = vecArray[i];

            iTween.Stop(ChildObj[i * 2]);
            iTween.Stop(ChildObj[i * 2 + 1]);
            iTween.MoveTo(ChildObj[i * 2],
                iTween.Hash("position", vOrignalPos[i],
                "islocal", true,
                "time", fDownTime[i],
                "oncompletetarget", Uiobj,
                "oncomplete", "DownComplete" + i,
                "oncompleteparams", ChildObj[i * 2],
                "easetype", iTween.EaseType.easeInOutQuint
                )
            );
            iTween.MoveTo(ChildObj[i * 2 + 1],
                iTween.Hash("position", vOrignalPos[i],
                "islocal", true,
                "time", fDownTime[i],
                "oncompletetarget", Uiobj,
                "oncomplete", "DownComplete" + i,
                "oncompleteparams", ChildObj[i * 2 + 1],
                "easetype", iTween.EaseType.easeInOutQuint
                )
            );
        }
    }

    void StartComlete()
    {
        bPlayAnim = false;
    }

    /// <summary>
    /// Follow-up move to the rest position over fLoopTime (0.05 s). There is one such method per
    /// pair because the name is chosen by index.
    /// </summary>
    void DownComplete0(GameObject obj)
    {
        iTween.MoveTo(obj,
                        iTween.Hash("position", vOrignalPos[0],
                        "islocal", true,
                        "time", fLoopTime,
                        "easetype", iTween.EaseType.easeInOutQuint));
    }

    void DownComplete1(GameObject obj)
    {
        iTween.MoveTo(obj,
                        iTween.Hash("position", vOrignalPos[1],
                        "islocal", true,
                        "time", fLoopTime,
                        "easetype", iTween.EaseType.easeInOutQuint));
    }

    void DownComplete2(GameObject obj)
    {
        iTween.MoveTo(obj,
                        iTween.Hash("position", vOrignalPos[2],
                        "islocal", true,
                        "time", fLoopTime,
                        "easetype", iTween.EaseType.easeInOutQuint));
    }

    /// <summary>
    /// Lifts the child to its raised position over half the fall time, 0.175 s.
    /// </summary>
    void UpComplete0(GameObject obj)
    {
        iTween.MoveTo(obj,
                        iTween.Hash("position", vecArray[0],
                        "islocal", true,
                        "time", fDownTime[0] * 0.5f,
                        "easetype", iTween.EaseType.easeInOutQuint));
    }

    void UpComplete1(GameObject obj)
    {
        iTween.MoveTo(obj,
                        iTween.Hash("position", vecArray[1],
                        "islocal", true,
                        "time", fDownTime[1] * 0.5f,
                        "easetype", iTween.EaseType.easeInOutQuint));
    }

    void UpComplete2(GameObject obj)
    {
        iTween.MoveTo(obj,
                        iTween.Hash("position", vecArray[2],
                        "islocal", true,
                        "time", fDownTime[2] * 0.5f,
                        "easetype", iTween.EaseType.easeInOutQuint));
    }

}


public class UIAnima3 : UIAnimCommpont
{
    private List<ChildMoveAnima> ChildAnima;
    /// <summary>
    /// Duration passed to each child's StartAnima and HideAnima, 0.3 s. The panel fade takes
    /// fAlpha, 0.31 s.
    /// </summary>
    private float fChildMove = 0.3f;
    private float fAlpha = 0.31f;

    private bool bPlayAnima = false;
    private bool bHideAnima = false;

    /// <summary>
    /// Set-up guarded by ChildAnima. Only direct children are searched, and children without a
    /// ChildMoveAnima are skipped.
    /// </summary>
    void Init()
    {
        if (ChildAnima != null)
        {
            return;
        }

        timeager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        timeager.StartAllTimer();
        trans = this.transform;
        Uiobj = this.gameObject;
        UiGroup = trans.GetComponent<CanvasGroup>();
        ChildAnima = new List<ChildMoveAnima>();
        for (int i = 0; i < trans.childCount; i++)
        {
            ChildMoveAnima tempChild = trans.GetChild(i).GetComponent<ChildMoveAnima>();
            if (tempChild != null)
            {
                ChildAnima.Add(tempChild);
            }
        }

    }

    /// <summary>
    /// The object is activated before the guard, so a repeat call while showing still makes it
    /// active but starts nothing new.
    /// </summary>
    public override void PlayAnima()
    {
        Init();
        Uiobj.SetActive(true);
        if (bPlayAnima)
        {
            return;
        }

        bPlayAnima = true;
        for (int i = 0; i < ChildAnima.Count; i++)
        {
            ChildAnima[i].StartAnima(fChildMove);
        }

        // A show during a hide takes over: the hide's fade stops, so HideComplete does not
        // deactivate the panel.
        iTween.Stop(Uiobj);
        bHideAnima = false;
        UiGroup.alpha = 0;
        iTween.ValueTo(Uiobj, iTween.Hash(
            "onupdate", "ValueChange",
            "from", 0f,
            "to"
            , 1f,
            "time", fAlpha,
            "oncomplete", "StartComplete"));
    }

    /// <summary>
    /// Ignored while already hiding or when the object itself is inactive. Clearing bPlayAnima
    /// first lets a later show start even in the middle of the fade.
    /// </summary>
    public override void HideAnima()
    {
        Init();
        bPlayAnima = false;
        if (bHideAnima || !Uiobj.activeSelf)
        {
            return;
        }
        bHideAnima = true;
        for (int i = 0; i < ChildAnima.Count; i++)
        {
            ChildAnima[i].HideAnima(fChildMove);
        }

        UiGroup.alpha = 1;
        iTween.ValueTo(Uiobj, iTween.Hash(
            "onupdate", "ValueChange",
            "from", 1f,
            "to", 0f,
            "time", fAlpha,
            "oncomplete", "HideComplete"));
    }

    void StartComplete()
    {
        bPlayAnima = false;
    }

    /// <summary>
    /// Deactivates the panel at the end of the fade and allows the next hide to run.
    /// </summary>
    void HideComplete()
    {
        Uiobj.SetActive(false);
        bHideAnima = false;
    }
}
