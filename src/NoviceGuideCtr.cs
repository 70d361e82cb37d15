using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LuaFramework;
using System;
using System.Collections;

/// <summary>
/// 新手引导框
/// 2016年4月18日 v1.0
/// 2016年4月23日 v2.0
/// </summary>
public class NoviceGuideCtr : MonoBehaviour
{
    #region var 2016年4月23日 v2.0
    /// <summary>
    /// Size given to the highlight frame by ChangeUIParent and SetAutoShowUI; AddBtnListener and
    /// AddToProcessBar fill it from fw/fh, and it is zero until then.
    /// </summary>
    private Vector2 vSize = Vector2.zero;					//初始化奖励UI宽度
    private bool bFightToTown;		// 是否战斗过后在城市
    /// <summary>
    /// Delay NextGuide waits before asking for the next step; AddBtnListener and AddBuildGuideData
    /// clamp it to at least 0.1, AddShowMsg sets it to 0.1, and ShowBuild also passes it to the
    /// city manager.
    /// </summary>
    private float fWaitToNext = 0.05f;		// 停止 0.05 秒在进入下步指引
    /// <summary>
    /// Follow-up dialog that RemoveBtnListener shows when it is not empty; it is only replaced by
    /// the next AddBtnListener, so a second RemoveBtnListener shows it again.
    /// </summary>
    private string strLastText = string.Empty;

    /// <summary>
    /// Handle of the pending script callback; 0 means none. GuildEvent, InputValueChange and
    /// SliderValueChange each call it at most once and then reset it, so later triggers do nothing.
    /// </summary>
    private int luafunc;    // 指引结束调用
    private GameObject btnObj;		// 指引按钮
    private GameObject CoverObj;        // 指引遮罩层
    private Image CoverImage;
    private BoxCollider CoverBox;
    private Button CoverBtn;

    /// <summary>
    /// One entry per transform moved under the cover, replayed by ResumeUI and ResumeCity to
    /// restore parent, order and position.
    /// </summary>
    private List<RecordData> RecordList;        // 缓存按钮数据

    private Transform WorldCamera;

    /// <summary>
    /// Seconds after fStartTime before Update auto-completes the current step; 0 turns the timer
    /// off.
    /// </summary>
    private float fDelayTime;              // 自动指引时间
    /// <summary>
    /// Idle seconds Update allows, while bGuideGame is set and bGuiding is not, before it starts
    /// the main-panel hint animation.
    /// </summary>
    private float fMaxRecord = 10;          // 引导期间最大空闲时间

    private float fWaitTime = 0;
    private byte nGuildType = 0;        //0 引导停止。 1 button自动触发引导 2 InputFiled 自动引导 3 slider  自动引导
    /// <summary>
    /// Shared by the auto-complete timer and the SetWaitTime timer, so starting either one moves
    /// the start point of the other.
    /// </summary>
    private float fStartTime = 0;


    /// <summary>
    /// Set only in AddBtnListener; when it is 4, ChangeUIParent highlights the first target but
    /// does not reparent anything.
    /// </summary>
    private byte nQuestType = 0;   //引导种类 1：普通引导 2： 升级建筑引导 3： 任务 4： 特殊引导
    #endregion

    #region var顶层UI

    private RectTransform FingerObj;      // 2016年06月23日
    private RectTransform BtnKuang;
    private Button Kuangbtn;
    /// <summary>
    /// Selects the idle branch in Update: when set, the exit button is shown again every 10 seconds
    /// instead of running the fMaxRecord hint.
    /// </summary>
    private bool bGuiding;  // 指引对话框
    /// <summary>
    /// Set when SetValueToGuideGame starts the checkui poll; StartInvokeFun restarts polling only
    /// after that has happened.
    /// </summary>
    private bool bGuideToCheck = false;

    #endregion

    #region 对话框UI
    private TypeWriteText MsgText;      // 对话框
    private Image HeadIcon;
    private GameObject MsgObj;          // 信息提示框
    private GameObject msgtextobj;

    private Transform NameTrans;
    private Text NameText;

    #endregion

    private ImageManger ImageMager;
    private CityManager citymager;
    private PanelManager panelmager;
    private GameManager gamemager;
    private LogManager logmager;

    /// <summary>
    /// IsWorldUI, TransArray and the finger direction are kept so that MsgFun can run
    /// ChangeUIParent after the dialog closes.
    /// </summary>
    private bool IsWorldUI;             // 默认不是世界的按钮
    private string strTextIcon;
    private float fTextDealy;       // 信息框延时

    /// <summary>
    /// Build position handed to the city manager by BuildGuideFun and HarvestGuideFun.
    /// </summary>
    private int nMovePos;   // 城市跳转的位置
    private string strTextinfo;
    private string strHeadIcon;
    private float fTextPos;
    private float fTextDeLay;

    private Transform[] TransArray;

    /// <summary>
    /// showcolor dims the screen while a dialog is up; hidecolor keeps the cover image in place
    /// with an alpha of 0.004 instead of zero.
    /// </summary>
    private Color showcolor;
    private Color hidecolor;

    #region 新手指引扒线过程记录
    private bool bGuideGame;
    /// <summary>
    /// bStartRecord and fRecordStart drive the idle checks in Update; SetValueToGuideGame,
    /// SetIsTimeToGuide and RecordTime restart the clock.
    /// </summary>
    private bool bStartRecord;  // 是否要开始计时
    private float fRecordStart; // 记录 时间开始
    #endregion
    #region 指引时的操作按键

    /// <summary>
    /// Looked up on first use, because Init does not cache the game manager.
    /// </summary>
    public LuaFramework.PanelManager PanelCtr
    {
        get
        {
            if (panelmager == null)
                panelmager = AppFacade.Instance.GetManager<PanelManager>("PanelManager");

            return panelmager;
        }
    }
    public GameManager GameCtr
    {
        get
        {
            if (gamemager == null)
                gamemager = AppFacade.Instance.GetManager<GameManager>("GameManager");

            return gamemager;
        }
    }

    private Button btn;
    /// <summary>
    /// Looked up under the GUI root on first access, and exit_warning is added as its click handler
    /// only when the lookup succeeds; while the button is missing, every access searches again.
    /// </summary>
    private Button ExitBtn
    {
        get
        {
            if (btn == null)
            {
                btn = Util.Get<Button>(GameCtr.GUIRoot, "Canvas1/GuiCamera1/ExitGuide");
                if (btn != null)
                {
                    btn.onClick.AddListener(exit_warning);
                }
            }

            return btn;
        }
    }
    /// <summary>
    /// Returns without effect if the exit button cannot be found; otherwise it sets visibility and
    /// refreshes the label text from the translation call on each call.
    /// </summary>
    public void SetExitGuideBtnAct(bool bValue)
    {
        if (ExitBtn == null)
        {
            return;
        }

        ExitBtn.gameObject.SetActive(bValue);

		//2016年11月21日 v2.2
        Text TextCtr = Util.Get<Text>(ExitBtn, "Text");
		object[] retValue = Util.CallGlobalMethod ("getStringTranslation", "T_7249");
		// Convert.ToString turns a null first result into an empty label rather than throwing.
		TextCtr.text = Convert.ToString(retValue[0]);
    }


    #endregion

    #region Var 2016年6月23日  3.0

    /// <summary>
    /// Exposes the flag set by GuideToFighttown, SetFightTownValue and EndGuildTOFightTown.
    /// </summary>
    public bool bGuideWorld
    {
        get
        {
            return bFightToTown;
        }
    }

    /// <summary>
    /// When true, Update ends the guide once fWaitTime seconds have passed since SetWaitTime.
    /// </summary>
    private bool bWaitUI = false; // 是否开启等待下次聊天，

    private float fFingerTime = 5;      // 自动弹出手指的时间

    #endregion

    #region 初始化

    public void SetIsGuide(bool bValue)
    {
        bGuiding = bValue;
    }
    /// <summary>
    /// The integer is stored as seconds and compared in Update against time since fRecordStart.
    /// </summary>
    public void SetMaxRecord(int nValue)
    {
        fMaxRecord = nValue;
    }

    private void Init()
    {
        // CoverObj doubles as the "already initialised" marker, so repeated calls cost only this
        // check; SetCoverObjAct, SetAutoShowUI and ShowConverObjByType skip Init and need it to
        // have run before.
        if (CoverObj != null)
        {
            return;
        }

        logmager = AppFacade.Instance.GetManager<LogManager>("LogManager");
        panelmager = AppFacade.Instance.GetManager<PanelManager>("PanelManager");
        citymager = AppFacade.Instance.GetManager<CityManager>("CityManager");
        ImageMager = AppFacade.Instance.GetManager<ImageManger>("ImageManager");
        CoverObj = transform.FindChild("GuideCover").gameObject;

        CoverImage = CoverObj.GetComponent<Image>();
        CoverBox = CoverObj.GetComponent<BoxCollider>();
        CoverBtn = CoverObj.GetComponent<Button>();

        // 默认点击处理
        CoverObj.GetComponent<Button>().onClick.AddListener(BackCallBack);
        MsgObj = Util.Get<Transform>(CoverObj, "Msg").gameObject;
        NameTrans = Util.Get<Transform>(CoverObj, "Msg/bg/name");

        NameText = Util.Get<Text>(CoverObj, "Msg/bg/name/Text");
        HeadIcon = Util.Get<Image>(CoverObj, "mask/player1");

        vPlayerPos = HeadIcon.transform.localPosition;

        MsgText = Util.Get<TypeWriteText>(MsgObj, "bg/ChatText");
        msgtextobj = Util.Get<Transform>(MsgObj, "bg").gameObject;

        BtnKuang = Util.Get<RectTransform>(transform, "GuideCover/kuang");
        Kuangbtn = Util.Get<Button>(transform, "GuideCover/kuang");
        // Frame and finger start hidden with the frame's button off; ChangeUIParent, ShowBuild and
        // ShowBuildHavrest turn them on.
        Kuangbtn.enabled = false;
        BtnKuang.gameObject.SetActive(false);

        FingerObj = Util.Get<RectTransform>(transform, "GuideCover/Finger");
        FingerObj.gameObject.SetActive(false);

        showcolor = new Color(0, 0, 0, 0.5f);
        hidecolor = new Color(0, 0, 0, 0.004f);
        // The list exists only after Init, which is why ResumeUI and ResumeCity call Init before
        // reading it.
        RecordList = new List<RecordData>();

    }

    public void SetCoverObjAct(bool bValue)
    {
        CoverObj.SetActive(bValue);
    }

    #endregion

    #region 2016年4月23日   v2.0

    // 点击后回调接口
    private void BackCallBack()
    {
        #region 消息框打开
        // While the dialog is open, a click finishes the typewriter text at once; otherwise the
        // click is passed to the active target button, or to GuildEvent when there is none.
        if (MsgObj.activeInHierarchy)
        {
            MsgText.CompleteText();
        }
        else
        {
			
	        #region 判断
            if (ActBtn != null)
            {
                // Invoking the button's handlers lets a click anywhere on the cover count as a
                // click on the highlighted button; after AddBtnListener that includes GuildEvent.
                ActBtn.onClick.Invoke();
				Util.CallMethod("audio", "playsound", "select_1");
            }
            else
            {
                GuildEvent();
            }

            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Reads gamemager directly, so GameCtr must have been accessed once before. The cast to
    /// Vector2 drops the scene depth, so the UI camera maps the screen point at z 0.
    /// </summary>
    public Vector3 GetWorldToUiCamera(GameObject SrcObj)
    {
        Vector2 Guiposition = (Vector2)gamemager.SceneCamera.WorldToScreenPoint(SrcObj.transform.position);
        return gamemager.UICam.ScreenToWorldPoint(Guiposition);
    }
    // 设置对话框
    private void SetInfo(float fPos, string stricon, string strInfo, string strTalker, Action call, float fFunDelay = 5)
    {
        // 不存在对话就自动取下步.
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0"))
        {
            // Empty text or "0" means there is no dialog: everything is hidden and call runs right
            // away in the same frame, so the caller's continuation happens before SetInfo returns.
            MsgObj.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            if (call != null)
                call();

            return;
        }

        CoverImage.color = showcolor;
        MsgObj.SetActive(true);
        HeadIcon.gameObject.SetActive(true);
        Vector3 localPos = MsgObj.transform.localPosition;
        MsgObj.transform.localPosition = localPos;
        FingerObj.gameObject.SetActive(false);
        // The finger waits at x 34 and the dialog's height; the text box shows and hides it
        // through the two callbacks passed to SetText below.
        FingerObj.transform.localPosition = new Vector3(34, fPos);
        FingerObj.transform.SetAsLastSibling();

        // call and fFunDelay go to the text box, which runs the continuation that moves the guide
        // on.
        MsgText.SetText(strInfo, strTalker,
            0.4f, 0.01f, null, call, fFunDelay, true, () =>
            {
                FingerObj.gameObject.SetActive(true);
            }
            , () =>
            {
                FingerObj.gameObject.SetActive(false);
            });

        // The dialog box starts off its resting place and slides to local zero over 0.45 seconds:
        // fPos -400 starts it at (0,-310) and moves it up, fPos 400 starts it at (0,310), and
        // anything from -300 to 300 starts it 500 to the left.
        if (fPos < -300)
        {
            msgtextobj.transform.localPosition = new Vector3(0, -310, 0);
        }
        else if (fPos > 300)
        {
            msgtextobj.transform.localPosition = new Vector3(0, 310, 0);
        }
        else
        {
            msgtextobj.transform.localPosition = new Vector3(-500, 0, 0);
        }
        HeadIcon.enabled = false;

        // "avatar_none" keeps the portrait hidden and only slides the box in.
        if (stricon == "avatar_none")
        {
            iTween.MoveTo(msgtextobj, iTween.Hash("position", Vector3.zero, "time", 0.45f, "islocal", true, "delay", 0f));
            return;
        }

        // Any icon not starting with "avatar_" falls back to "avatar_1"; that includes the empty
        // icon passed by AddToProcessBar.
        if (!stricon.StartsWith("avatar_"))
        {
            stricon = "avatar_1";
        }


        // A "_r" suffix is cut off before loading, so "avatar_3_r" loads "avatar_3" at normal
        // scale, while icons without it are mirrored with an x scale of -1.
        if (stricon.EndsWith("_r"))
        {
            ImageMager.LoadImage2("avatarpic", stricon.Substring(0, stricon.Length - 2), HeadIcon);
            HeadIcon.transform.localScale = Vector3.one;
            iTween.MoveTo(msgtextobj, iTween.Hash("position", Vector3.zero, "time", 0.45f, "islocal", true, "delay", 0f));

        }
        else
        {
            ImageMager.LoadImage2("avatarpic", stricon, HeadIcon);
            HeadIcon.transform.localScale = new Vector3(-1, 1, 1);
            iTween.MoveTo(msgtextobj, iTween.Hash("position", Vector3.zero, "time", 0.45f, "islocal", true, "delay", 0f));

        }

    }

    /// <summary>
    /// Read by showfinger when its delay ends; ChangeUIParent sets it true and ResumeUI sets it
    /// false.
    /// </summary>
    private bool bFingerAct = false;        // 手指要不要相应点击
    private Button ActBtn;		// 相应的按钮 2016年06月23日
    private Vector3 vPlayerPos;
    private Vector3 vPlayerPos1;

    /// <summary>
    /// Shows or hides the finger 0.1 seconds after starting, according to bFingerAct at that
    /// moment.
    /// </summary>
    IEnumerator showfinger()
    {
        yield return new WaitForSeconds(0.1f);
        FingerObj.gameObject.SetActive(bFingerAct);
    }

    /// <summary>
    /// Continuation after an AddBtnListener dialog: it hides the dialog and lifts the targets saved
    /// in TransArray.
    /// </summary>
    private void MsgFun(int fingerDir = 0)
    {
        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);

        ChangeUIParent(IsWorldUI, TransArray, fingerDir);
    }

	/// <summary>
	/// Continuation after a SetAutoShowUI dialog: it hides the dialog and schedules the next step.
	/// </summary>
	private void AutoGuideFun()
	{
		FingerObj.gameObject.SetActive(false);
		MsgObj.SetActive(false);
		HeadIcon.gameObject.SetActive(false);
		StartCoroutine(NextGuide());
	}

    /*建筑自动指引操作*/
    private void BuildGuideFun()
    {
        // Continuation for building steps: it hides the dialog and finger, asks the city manager
        // to move to nMovePos, and fades the cover to hidecolor while that happens.
        MsgObj.SetActive(false);

        bFingerAct = false;
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);

        citymager.MoveToBuild(nMovePos, 1.5f);

		CoverImage.color = hidecolor;

    }
    /*收获及时操作*/
    private void HarvestGuideFun()
    {
        // The same sequence as BuildGuideFun, but it moves to the harvest target for nMovePos.
        MsgObj.SetActive(false);

        bFingerAct = false;
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);

		citymager.MoveToHavrestBuild(nMovePos, 1.5f);

		CoverImage.color = hidecolor;

    }

    // 建筑显示遮罩
    public void ShowBuild(GameObject obj)
    {

        // Puts the finger and a 256 by 256 frame over a world object, mapped into UI space. The
        // frame's button becomes ActBtn, so cover clicks are forwarded to it as well.
        Vector3 posi = GetWorldToUiCamera(obj);

        FingerObj.gameObject.SetActive(true);
        FingerObj.transform.position = posi;

        BtnKuang.anchorMin = new Vector2(0.5f, 0.5f);
        BtnKuang.anchorMax = new Vector2(0.5f, 0.5f);
        BtnKuang.pivot = new Vector2(0.5f, 0.5f);
        BtnKuang.position = posi;

        BtnKuang.transform.SetAsLastSibling();
        BtnKuang.gameObject.SetActive(true);
        BtnKuang.sizeDelta = new Vector2(256, 256);
        BtnKuang.GetComponent<Image>().raycastTarget = true;
        Kuangbtn.enabled = true;

        // Old listeners are removed first so repeated calls do not stack handlers.
        Kuangbtn.onClick.RemoveAllListeners();
        ActBtn = Kuangbtn;		// 2016年06月23日
        // One-shot handler: it clears ActBtn, asks the city manager to click the building after
        // fWaitToNext, hides the frame and finger, and removes itself.
        Kuangbtn.onClick.AddListener(() =>
        {
            ActBtn = null;	// 2016年06月23日
            citymager.GuideToClickBuild(obj, fWaitToNext, 0.2f);
            BtnKuang.gameObject.SetActive(false);
            Kuangbtn.enabled = false;
            BtnKuang.GetComponent<Image>().raycastTarget = false;
            FingerObj.gameObject.SetActive(false);
            Kuangbtn.onClick.RemoveAllListeners();
        });

    }

    // 显示建筑收获区域 2016年6月23日
    public void ShowBuildHavrest(GameObject obj)
    {

        // Same as ShowBuild, with a 120 by 120 frame moved 200 units up from the object's mapped
        // position.
        Vector3 posi = GetWorldToUiCamera(obj);
        posi.y += 200;

        FingerObj.gameObject.SetActive(true);
        FingerObj.transform.position = posi;

        BtnKuang.anchorMin = new Vector2(0.5f, 0.5f);
        BtnKuang.anchorMax = new Vector2(0.5f, 0.5f);
        BtnKuang.pivot = new Vector2(0.5f, 0.5f);
        BtnKuang.position = posi;

        BtnKuang.transform.SetAsLastSibling();
        BtnKuang.gameObject.SetActive(true);
        BtnKuang.sizeDelta = new Vector2(120, 120);
        BtnKuang.GetComponent<Image>().raycastTarget = true;
        Kuangbtn.enabled = true;

        Kuangbtn.onClick.RemoveAllListeners();
        ActBtn = Kuangbtn;
        Kuangbtn.onClick.AddListener(() =>
        {

            ActBtn = null;

            citymager.GuideToClickHavrest(obj, 0.2f);
            BtnKuang.gameObject.SetActive(false);
            Kuangbtn.enabled = false;
            BtnKuang.GetComponent<Image>().raycastTarget = false;
            FingerObj.gameObject.SetActive(false);
            Kuangbtn.onClick.RemoveAllListeners();
        });

    }
    // 恢复城市物体原位 2016年6月23日
    public void ResumeCity()
    {
        // Restores recorded transforms like ResumeUI, and also turns off raycasts on each one's
        // "Build" child image and destroys any Button component on it. The frame and finger are
        // left as they are.
        Init();
        for (int i = 0; i < RecordList.Count; i++)
        {
            RecordData ctr = RecordList[i];
            if (ctr.ActTrans == null)
            {
                continue;
            }
            ctr.ActTrans.SetParent(ctr.OrignalParent);

            Image CityImage = Util.Get<Image>(ctr.ActTrans, "Build");
            if (CityImage != null)
            {
                CityImage.raycastTarget = false;
            }

            // SetParent places the child last and keeps its world position, so the sibling index
            // and local position are written afterwards to restore the saved values.
            ctr.ActTrans.SetSiblingIndex(ctr.nDepth);

            ctr.ActTrans.localPosition = ctr.vOrignalPos;
            Button button = ctr.ActTrans.GetComponent<Button>();
            if (button != null)
            {
                Destroy(button);
            }
            ctr.Clear();
        }
        RecordList.Clear();
    }

    // 改变list中物体的父物体进行前端处理
    public void ChangeUIParent(bool bWorld, Transform[] SrcTrans, int fingerDir = 0)
    {
        // Shows the cover at hidecolor; with a null array it stops there.
        Init();
        CoverObj.SetActive(true);

        CoverImage.color = hidecolor;

        if (SrcTrans == null)
        {
            return;
        }

        if (nQuestType != 4)
        {
            // Each non-null target is recorded and moved under the cover, keeping its world
            // position; for world targets, that world position is then written as the local
            // position under the cover.
            for (int i = 0; i < SrcTrans.Length; i++)
            {
                if (SrcTrans[i] == null)
                {
                    continue;
                }
                RecordData RecordCtr = new RecordData();

                RecordCtr.ActTrans = SrcTrans[i];
                RecordCtr.vOrignalPos = SrcTrans[i].localPosition;
                RecordCtr.nDepth = SrcTrans[i].GetSiblingIndex();
                RecordCtr.OrignalParent = SrcTrans[i].parent;
                Vector3 vPos = SrcTrans[i].position;
                RecordCtr.ActTrans.SetParent(CoverObj.transform);

                if (bWorld)
                {
                    RecordCtr.ActTrans.localPosition = vPos;
                }


                RecordList.Add(RecordCtr);
            }
        }
        // The frame and finger go over the first target. A RectTransform target gives its anchors,
        // pivot and position; any other target is centred at its position with z -50.
        if (SrcTrans.Length > 0)
        {
            Vector3 SrcPos = SrcTrans[0].position;
            RectTransform rectctr = SrcTrans[0].GetComponent<RectTransform>();

            SrcPos.z = -50;
            // vSize comes from the caller's fw/fh, so a step that never set them gets a zero-size
            // frame.
            BtnKuang.sizeDelta = vSize;
            if (rectctr != null)
            {
                BtnKuang.anchorMin = rectctr.anchorMin;
                BtnKuang.anchorMax = rectctr.anchorMax;
                BtnKuang.pivot = rectctr.pivot;
                BtnKuang.position = rectctr.position;

                FingerObj.anchorMin = rectctr.anchorMin;
                FingerObj.anchorMax = rectctr.anchorMax;
                FingerObj.pivot = rectctr.pivot;
                FingerObj.position = rectctr.position;
            }
            else
            {
                BtnKuang.anchorMin = new Vector2(0.5f, 0.5f);
                BtnKuang.anchorMax = new Vector2(0.5f, 0.5f);
                BtnKuang.pivot = new Vector2(0.5f, 0.5f);
                BtnKuang.position = SrcPos;

                FingerObj.anchorMin = new Vector2(0.5f, 0.5f);
                FingerObj.anchorMax = new Vector2(0.5f, 0.5f);
                FingerObj.pivot = new Vector2(0.5f, 0.5f);
                FingerObj.position = SrcPos;
            }

            BtnKuang.transform.SetAsLastSibling();
            BtnKuang.gameObject.SetActive(true);

            FingerObj.transform.SetAsLastSibling();
            // The finger is hidden now (not bFingerAct) and shown by showfinger 0.1 seconds later.
            // The name-based Stop/Start pair cancels a pending show from an earlier call, because
            // StopCoroutine by name only stops coroutines started by name.
            bFingerAct = true;
            FingerObj.eulerAngles = new Vector3(FingerObj.eulerAngles.x, FingerObj.eulerAngles.y, fingerDir);//  2016年06月23日
            StopCoroutine("showfinger");
            FingerObj.gameObject.SetActive(!bFingerAct);
            StartCoroutine("showfinger");
        }

    }

    public void ShowOrHideCover(bool bShow)
    {
        Init();
    }
    // 恢复界面 2016年06月23日
    public void ResumeUI()
    {
        // Stops any pending finger show, hides the finger and frame, then moves every recorded
        // transform back and empties the list; the cover itself stays active.
        Init();
        StopCoroutine("showfinger");
        bFingerAct = false;
        FingerObj.gameObject.SetActive(false);
        BtnKuang.gameObject.SetActive(false);

        for (int i = 0; i < RecordList.Count; i++)
        {
            RecordData ctr = RecordList[i];
            if (ctr.ActTrans == null)
            {
                continue;
            }

            ctr.ActTrans.SetParent(ctr.OrignalParent);
            ctr.ActTrans.SetSiblingIndex(ctr.nDepth);

            ctr.ActTrans.localPosition = ctr.vOrignalPos;
            ctr.Clear();

        }
        RecordList.Clear();
    }

    // slider Add监听 2016年06月23日
    public void SetSliderValue(Slider slider, int nCurNum)
    {
        if (slider == null)
        {
            return;
        }

        // The int is divided by a float, so maxValue 10 with nCurNum 4 gives normalized 0.4; the
        // slider then maps that onto its own min to max range.
        slider.normalizedValue = nCurNum / slider.maxValue;
    }

    public void AddSliderListener(Slider slider, float fTime, bool bWorld, params Transform[] Trans)
    {
        if (slider == null)
        {
            return;
        }

        // Guide type 3: the first value change runs the stored callback, and if fTime passes
        // first, Update asks the script to "removeslider".
        Init();
        nGuildType = 3;
        fDelayTime = fTime;
        fStartTime = Time.time;

        slider.onValueChanged.AddListener(SliderValueChange);

        ChangeUIParent(bWorld, Trans);
    }

    public void RemoveSliderListener(Slider silder)
    {
        if (silder == null)
        {
            return;
        }

        // Turns off the timer, detaches the listener and drops the callback before restoring UI,
        // then schedules the next step.
        nGuildType = 0;
        fDelayTime = 0;
        silder.onValueChanged.RemoveListener(SliderValueChange);
        luafunc = 0;
        ResumeUI();
        StartCoroutine(NextGuide());
    }

    // 文档插入等 2016年06月23日

    public void SetAutoShowUI(string strInfo, string strIcon, string strTalker, float fpos, bool bWorld, float fDealy, Transform Trans)
    {
        // The frame is placed at the target's position in the cover's local space, and the finger
        // appears only when there is text to show.
        CoverObj.SetActive(true);

        if (Trans != null)
        {
            Vector3 vPos = Trans.position;
            if (bWorld)
            {
                // WorldCamera is never assigned in this class, so a world target here depends
                // on it being set elsewhere.
                vPos -= WorldCamera.position;
            }
            vPos.z = -50;

            BtnKuang.sizeDelta = vSize;
            BtnKuang.localPosition = vPos;

            BtnKuang.transform.SetAsLastSibling();
            BtnKuang.gameObject.SetActive(true);

            if (strInfo.Equals(string.Empty) || strInfo.Equals("0"))
            {
                FingerObj.gameObject.SetActive(false);
            }
            else
            {
                FingerObj.transform.SetAsLastSibling();
                FingerObj.gameObject.SetActive(true);
            }
        }

        // Without text the next step is scheduled directly; with text it waits until the dialog
        // ends and AutoGuideFun runs.
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0"))
        {
            StartCoroutine(NextGuide());
        }
        else
        {
            SetInfo(fpos, strIcon, strInfo, strTalker, AutoGuideFun, fDealy);
        }

    }

    // 如果不存在消息则调整指引到进入建筑
    public void AddBuildGuideData(int nType, int nBuildPos, string strInfo, float fToNext, string stricon, string strtalker, float fpos, float fDelay)
    {
        Init();
        // Type codes used here and in AddShowMsg, AddBtnListener and ShowConverObjByType: 2 keeps
        // the image and collider but ignores cover clicks, 4 turns off all three, and any other
        // value also turns on cover clicks through BackCallBack.
        switch (nType)
        {
            case 2:
                CoverImage.enabled = true;
                CoverBtn.enabled = false;
                CoverBox.enabled = true;
                break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
        nMovePos = nBuildPos;

        fWaitToNext = fToNext;
        // For example, 0.05 becomes 0.1, while 0.3 stays 0.3.
        fWaitToNext = fWaitToNext < 0.1f ? 0.1f : fWaitToNext;

        if (strInfo.Equals(string.Empty) || strInfo.Equals("0"))
        {
            BuildGuideFun();
        }
        else
        {
            SetInfo(fpos, stricon, strInfo, strtalker, BuildGuideFun, fDelay);
        }
    }

    //收获建筑 2016年6月28日
    public void AddHarvestGuideData(int nType, int nBuildPos)
    {
        // Always uses the type-2 cover setup and moves straight to the harvest target without a
        // dialog.
        Init();
        CoverImage.enabled = true;
        CoverBtn.enabled = false;
        CoverBox.enabled = true;

        nMovePos = nBuildPos;
        HarvestGuideFun();

    }

    // inputfiled 自动空闲指引 2016年06月23日
    public void AddInputFiledListener(InputField inputui, float fTime, bool bWorld, params Transform[] Trans)
    {
        if (inputui == null)
        {
            return;
        }

        Init();
        // Guide type 2: the first text change runs the stored callback, and if fTime passes first,
        // Update asks the script to "removeinputfiled".
        nGuildType = 2;
        fStartTime = Time.time;
        fDelayTime = fTime;
        inputui.onValueChanged.AddListener(InputValueChange);

        ChangeUIParent(bWorld, Trans);

    }

    public void RemoveInputFiledListerner(InputField inputui)
    {
        if (inputui == null)
        {
            return;
        }

        // Turns off the timer and listener and drops the callback before restoring UI, then
        // schedules the next step.
        nGuildType = 0;
        fDelayTime = 0;
        inputui.onValueChanged.RemoveListener(InputValueChange);
        luafunc = 0;
        ResumeUI();
        StartCoroutine(NextGuide());
    }

    // 增加美术特效处理 iTween 2016年6月23日 流程延续较长味道没有了
    public void AddShowMsg(int nType, string strInfo, string strIcon, string strTalker, float fpos, float fDelay)
    {

        // A dialog-only step: GuildEvent runs the stored callback when the dialog ends, or at once
        // when the text is empty, and fWaitToNext returns to 0.1.
        Init();
        switch (nType)
        {
            case 2:
                CoverImage.enabled = true;
                CoverBtn.enabled = false;
                CoverBox.enabled = true;
                break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
        fWaitToNext = 0.1f;
        SetInfo(fpos, strIcon, strInfo, strTalker, GuildEvent, fDelay);

    }

    //任务功能 2016年06月23日
    #region 达到逻辑效果

    // 植田，收获，采集， 采矿， 铁炉
    public void RemoveProcessBar()
    {
        // Clears the callback and timer and hides the dialog items, but does not schedule a next
        // step.
        luafunc = 0;
        ResumeUI();

        nGuildType = 0;
        fDelayTime = 0;

        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 添加轮询系统到升级建筑中
    /// </summary>
    /// <param name="obj"></param>
    public void AddToProcessBar(GameObject obj, float fw, float fh, string strInfo, float fpos)
    {
        // Without text, obj is lifted under the cover using the frame size fw by fh; with text,
        // only the dialog plays and GuildEvent follows it, so obj is not lifted.
        Init();

        vSize.x = fw;
        vSize.y = fh;
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0"))
        {
            MsgObj.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
            ChangeUIParent(false, new Transform[] { obj.transform });
        }
        else
        {
            SetInfo(fpos, string.Empty, strInfo, string.Empty, GuildEvent);
        }

    }

    #endregion

    #region 功能按钮创建逻辑


    public void ShowConverObjByType(int nType)
    {
        // Shows the cover with every dialog item hidden; type 2 also fades the cover to hidecolor.
        CoverObj.SetActive(true);
        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);
        switch (nType)
        {
            case 2:
                CoverImage.enabled = true;
				CoverBtn.enabled = false;
				CoverBox.enabled = true;
            
				CoverImage.color = hidecolor;
            break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
    }
    #endregion

    #region 设置按钮的监听 以及转化到对话框 2016年06月23日
    public void AddBtnListener(Button btn, int nType, string strInfo, string strLastInfo, string strIcon, float fpos, float fTime,
        bool bWorld, float fDelay,
        float fw, float fh, float fToNext,
        string strTalker, int fingerDir, params Transform[] TextTrans)
    {
        // Without a non-null first target it returns before any state is changed.
        if (TextTrans.Length == 0 || TextTrans[0] == null)
        {
            return;
        }

        Init();
        switch (nType)
        {
            case 2:
                CoverImage.enabled = true;
                CoverBtn.enabled = false;
                CoverBox.enabled = true;
                break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
        // Stored so that type 4 skips reparenting in ChangeUIParent.
        nQuestType = (byte)nType;
        ActBtn = btn;	// 2016年06月23日
        // Stops any iTween still running on the first target before it is highlighted.
        iTween.Stop(TextTrans[0].gameObject);

        // Guide type 1: if fTime passes without a click, Update completes the step itself.
        nGuildType = 1;
        fStartTime = Time.time;
        fDelayTime = fTime;

        vSize.x = fw;
        vSize.y = fh;

        // GuildEvent is added to the real button so that clicking it runs the callback;
        // RemoveBtnListener and exitguide take it off again.
        if (btn != null)
        {
            // 设置点击回调事件
            btn.onClick.AddListener(GuildEvent);
        }

        // Kept for the dialog continuation (MsgFun) and for RemoveBtnListener's follow-up dialog.
        IsWorldUI = bWorld;
        strLastText = strLastInfo;
        strTextIcon = strIcon;
        fTextDealy = fDelay;
        TransArray = TextTrans;

        CoverObj.SetActive(true);

        fWaitToNext = fToNext;
        fWaitToNext = fWaitToNext < 0.1f ? 0.1f : fWaitToNext;
        fTextPos = fpos;
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0"))
        {
            MsgObj.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
            ChangeUIParent(bWorld, TextTrans, fingerDir);
        }
        else
        {
            SetInfo(fpos, strIcon, strInfo, strTalker, () =>
            {
                MsgFun(fingerDir);
            }, fDelay);
        }

    }

    public void HideMsg()
    {
        // Schedules the next step and hides the dialog items at once.
        StartCoroutine(NextGuide());

        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);
    }

    public void RemoveBtnListener(Button btn)
    {
        // Ends a button step: it stops the timer, detaches GuildEvent, drops the callback and
        // restores UI, then either plays strLastText with the saved position and icon before the
        // next step, or schedules the next step right away.
        nGuildType = 0;
        fDelayTime = 0;
        if (btn != null)
        {
            btn.onClick.RemoveListener(GuildEvent);
        }
        luafunc = 0;
        ResumeUI();
        ActBtn = null;	// 2016年06月23日
        if (strLastText != string.Empty)
        {
            SetInfo(fTextPos, strTextIcon, strLastText, string.Empty, () =>
            {
                StartCoroutine(NextGuide());
                FingerObj.gameObject.SetActive(false);
                MsgObj.SetActive(false);
                HeadIcon.gameObject.SetActive(false);
            }, 10);
        }
        else
        {
            StartCoroutine(NextGuide());
            MsgObj.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
        }
    }
	#endregion

    #region 2016年06月28日 v2.1
    public void GuideToFighttown(bool bvalue, string strinfo, string strIcon, float fpos, float fDelay)
    {
        // Only stores the flag and dialog settings; bGuideWorld reports the flag.
        bFightToTown = bvalue;
        strTextinfo = strinfo;
        strHeadIcon = strIcon;
        fTextPos = fpos;
        fTextDeLay = fDelay;
    }

    public void SetFightTownValue(bool bValue)
    {
        bFightToTown = bValue;
    }

    public void EndGuildTOFightTown()
    {
        bFightToTown = false;
    }
    #endregion

    #region 值改变回调lua方法
    private void InputValueChange(string str)
    {
        // Passes the new text to the callback on the first change only; the listener stays
        // attached until RemoveInputFiledListerner.
        if (luafunc == 0)
        {
            return;
        }
        Util.CallMethod("noviceguide", "callluafun", luafunc, str);
        luafunc = 0;
    }
    private void SliderValueChange(float fValue)
    {
        // Passes the new value to the callback on the first change only; the listener stays
        // attached until RemoveSliderListener.
        if (luafunc == 0)
        {
            return;
        }
        Util.CallMethod("noviceguide", "callluafun", luafunc, fValue);
        luafunc = 0;
    }
    #endregion

    IEnumerator NextGuide()
    {
        // fWaitToNext is read when the coroutine starts, so changing it later does not affect a
        // wait already running.
        yield return new WaitForSeconds(fWaitToNext);
        Util.CallMethod("noviceguide", "ActGuide");
    }

    private void GuildEvent()
    {
        // Without a callback it returns silently, so the click sound plays only when a callback
        // ran. luafunc is zeroed after the call returns, so a handle set through SetLuaFun during
        // that call is cleared too.
        if (luafunc == 0)
        {
            return;
        }

        Util.CallMethod("noviceguide", "callluafun", luafunc);
        luafunc = 0;

		Util.CallMethod("audio", "playsound", "select_1");
    }

    public void SetLuaFun(int nindex)
    {
        luafunc = nindex;
    }

    #region 新加入系统 2016年06月23日  对话框等待
    public void SetWaitTime(float fWait)
    {
        // Values under 1 second cancel any pending wait. Otherwise, for example with 3, Update
        // restores the UI, hides the cover and sends BreakGuide 3 seconds from now.
        if (fWait < 1)
        {
            bWaitUI = false;
            return;
        }

        Init();
        fWaitTime = fWait;
        fStartTime = Time.time;
        bWaitUI = true;
    }
    #endregion
	#region 退出指引

	public void exit_warning()
	{
		// Click handler of the exit button; the script decides whether to confirm.
		Util.CallMethod("noviceguide", "exit_warning");
	}
    // 退出指引
    public void exitguide()
    {
        // Detaches GuildEvent from the active button, hides the cover, restores moved UI and
        // notifies the script; SetValueToGuideGame then hides the exit button and may start the
        // checkui poll.
        Init();
        if (ActBtn != null)
        {
            ActBtn.onClick.RemoveListener(GuildEvent);
        }
        CoverObj.SetActive(false);
        ResumeUI();
        Util.CallMethod("noviceguide", "exitguide");

        SetValueToGuideGame(false, true);
    }

    #endregion
    private void CheckGuideGame()
    {
        Util.CallMethod("noviceguide", "NextGameGuide");
    }

    #region  扒线用到的检查指引时间点
    public void SetValueToGuideGame(bool bIsGuiding, bool bIsGuideGame)
    {
        // Restarts the idle clock used by Update.
        Init();
        bGuiding = bIsGuiding;
        bGuideGame = bIsGuideGame;
        fRecordStart = Time.time;

        // 为了记录下有些指引跳转是按的退出按钮
        if (bGuideGame)
        {
            SetExitGuideBtnAct(false);
        }

        // The 5-second checkui poll starts only once (IsInvoking guard), and only while the
        // temple's level is below 10.
        if (bGuideGame && !IsInvoking("checkui") && citymager.GetBuildLV((int)ArchitectureId.Temple) < 10)
        {
            // Allows StartInvokeFun to restart the poll after CancelInvokeFun stops it.
            bGuideToCheck = true;
            InvokeRepeating("checkui", 1f, 5f);        // 保护封死不能操作死，没有点击
        }
    }
    #endregion
    #region 现实开始跳转到继续指引较远的时候
    public void ContinueGuide()
    {
        // Runs only when nGameState is not 0, and resumes the guide 3 seconds later.
        if (GameCtr.nGameState != 0)
        {
            StartCoroutine(startworldguide());
        }
    }
    IEnumerator startworldguide()
    {
        yield return new WaitForSeconds(3);
        Util.CallMethod("noviceguide", "continueguide");
    }
    #endregion

    #region 指引中镜头拉回去的那个状态，方便记录扒线记录
    public void SetIsTimeToGuide(bool bValue)
    {
        // Turns idle tracking on or off and restarts its clock; RecordTime does the same.
        bStartRecord = bValue;
        fRecordStart = Time.time;
    }

    public void RecordTime(bool bValue)
    {
        bStartRecord = bValue;
        fRecordStart = Time.time;
    }
    #endregion

    // new 针对指引系统拉动延迟派发， 如果显示了UI则暂停指引 2016年06月23日  // 针对指引系统上面的内容会拖动下指引系统时间久了，在拉动下
    private void checkui()
    {
        #region 反射不活跃会停执行， null 是排除terminal 那个 预设， 但是没有赋值， 相当于他执行了一次，就不执行了
        // Polling continues only while the game manager exists, nGameState is 0 and this object is
        // active.
        if (GameCtr == null || GameCtr.nGameState != 0 || !GameManager.IsGameObjectAct(gameObject))
        {
            return;
        }
        #endregion

        //检查在指引过程中被其他UI挡住了
        if (!PanelCtr.CheckUIActive() && !CoverObj.activeInHierarchy)
        {
            Util.CallMethod("noviceguide", "checkuibytime");
        }
        else
        {
            Util.CallMethod("noviceguide", "showfingerobj", false);
        }
    }

    #region 资源待加载的时候要求延时后继续指引 2016年07月06日
    public void DelayActGuide(int index)
    {
        // Each call restarts the 0.5 second wait, so calls with 3 and then 5 a moment later send
        // only startActGuide 5.
        StopCoroutine("ProcessDelayActGuide");
        StartCoroutine("ProcessDelayActGuide", index);
    }

    IEnumerator ProcessDelayActGuide(int index)
    {
        yield return new WaitForSeconds(0.5f);
        Util.CallMethod("noviceguide", "startActGuide", index);
    }
    #endregion

    /// <summary>
    /// 2016年09月12日 v2.2关闭指引的时候引导ui还会显示
    /// </summary>
    private void PauseCheck()
    {
        Util.CallMethod("noviceguide", "pause_check");
    }

    void Update()
    {
        // For example, with fStartTime 100 and fDelayTime 8, the step fires on the first frame
        // after time 108; both values are reset afterwards so it fires once.
        if (nGuildType > 0 && fDelayTime > 0 && Time.time - fStartTime > fDelayTime)
        {
            switch (nGuildType)
            {
                case 1:		// 按下按钮

                    // GuildEvent runs first and clears luafunc, so when invoking the button calls
                    // GuildEvent again through its listener, that second call does nothing.
                    GuildEvent();
                    if (ActBtn != null)
                    {
                        ActBtn.onClick.Invoke();
                    }

                    Util.CallMethod("noviceguide", "AutoSpicalBtncCallBack");
                    break;
                case 2:        // 输入框
                    Util.CallMethod("noviceguide", "removeinputfiled");
                    break;
                case 3:       // 滑块
                    Util.CallMethod("noviceguide", "removeslider");
                    break;
            }
            nGuildType = 0;
            fDelayTime = 0;
        }

        // 等待空闲时间后结束指引
        if (bWaitUI && Time.time - fStartTime > fWaitTime)
        {
            // Ends a wait step once; clearing bWaitUI stops it from repeating, and setting
            // bGuideGame arms the idle hint below.
            ResumeUI();
            bWaitUI = false;
            CoverObj.SetActive(false);
            Util.CallMethod("noviceguide", "BreakGuide");

            bGuideGame = true;
        }

        // Idle tracking needs nGameState 0, the Playing state and bStartRecord; StartCityAnima's
        // Animate state pauses it.
        if (GameCtr != null && GameCtr.nGameState == 0
            && GameCtr.GetGameState() == (int)GameState.Game_Playing
            && bStartRecord)  // 开始记录跳转情况
        {
            float fUseTime = Time.time - fRecordStart;
            if (bGuiding)      // 升级建筑的指引点击退出 2016年6月27日
            {
                // The exit button comes back after 10 idle seconds, and resetting the clock
                // repeats that every 10 seconds.
                if (fUseTime > 10)
                {
                    SetExitGuideBtnAct(true);		// 10秒后再打开指引按钮
                    fRecordStart = Time.time;
                }
            }
            else
            {
                if (bGuideGame && fUseTime > fMaxRecord)
                {

                    // fRecordStart is not reset in this branch, so the hint call is made on every
                    // frame while no panel is open; an open panel restarts the idle clock instead.
                    if (!PanelCtr.CheckUIActive())
                    {
                        Util.CallMethod("panel_main", "startguidebtnanima");
                    }
                    else
                    {
                        fRecordStart = UnityEngine.Time.time;
                    }
                }
            }
        }


        // While playing and active, the script's pause check runs every frame.
        if (GameCtr.GetGameState() == (int)GameState.Game_Playing && GameManager.IsGameObjectAct(gameObject))
        {
            PauseCheck();
        }
    }
    #region 城市攻击动画
    public void StartCityAnima()
    {
        // Spawns the "CityAtk" prefab at sibling index 3 under the map content and starts its
        // routine with the GUI camera position and this controller, then switches to Animate so
        // Update's idle checks stop.
        Init();
        logmager.AddDataToList("NewbieCityAtk", "start","Newbie");
        var obj = Resources.Load("CityAtk") as GameObject;
        obj = Instantiate(obj);
        obj.transform.SetParent(Util.Get<Transform>(GameCtr.GUIRoot, "Canvas/ScrollView/Viewport/Content/Map"));
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.SetSiblingIndex(3);
        CityAtkCtr ctr = obj.GetComponent<CityAtkCtr>();
        StartCoroutine(ctr.Begnin(GameObject.FindGameObjectWithTag("GuiCamera").transform.localPosition, this));
        GameCtr.SetCurGameState((int)GameState.Game_Animate);
    }

    public void EndCityAnima()
    {
        // Returns to Playing and asks for the next step unless bGuideGame is set.
        GameCtr.SetCurGameState((int)GameState.Game_Playing);
		if (bGuideGame)
		{
			return;
		}
        Util.CallMethod("noviceguide", "ActGuide");
    }

    public void CancelInvokeFun(string strFun)
    {
        if (IsInvoking(strFun))
        {
            CancelInvoke(strFun);
        }
    }

    public void StartInvokeFun(string strFun)
    {
        // Restarts polling only after SetValueToGuideGame has started it once, and only while the
        // temple level is below 10.
        if (bGuideToCheck && !IsInvoking(strFun) && citymager.GetBuildLV((int)ArchitectureId.Temple) < 10)
        {
            InvokeRepeating(strFun, 1f, 5f);        // 保护封死不能操作死，没有点击
        }
    }
    #endregion

    #endregion


    #region 指引过程记录用到的方法
    /// <summary>
    /// Snapshot of one moved transform: its parent, sibling index and local position. Clear marks
    /// the record empty with nDepth -1.
    /// </summary>
    private class RecordData
    {
        public Transform ActTrans;
        public Vector3 vOrignalPos;
        public Transform OrignalParent;
        public int nDepth;

        public RecordData()
        {

        }

        public void Clear()
        {
            ActTrans = null;
            vOrignalPos = Vector3.zero;
            OrignalParent = null;
            nDepth = -1;
        }
    }


    #endregion

}
