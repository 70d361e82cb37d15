/*
 * Keeps a vertical stack of text lines, each a text transform inside a background transform,
 * without rebuilding lines already shown. AddChildByText places a new line below the last one and
 * grows this RectTransform. RemoveChild hides a line and, unless it was the last, moves the lines
 * below it into MoveObj and slides MoveObj up with iTween. MoveComplete puts them back under this
 * list, and bAnimaing blocks removals until it runs. Update lets the inspector flags trigger one
 * add or one remove.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaFramework;
using UnityEngine.UI;

public class TextList : MonoBehaviour
{
    private Transform trans;
    private RectTransform MeRect;
    private int nCount;                 //自身的孩子数量
    private Vector2 vMeSize;
    private Vector3 vPos;
    private float fTotalHeight;           //全部子集的高度
    private float fLastHeight;            //最后的子集高度
    
    private bool bAnimaing;               //是否已经在动作中了.
    private float fMoveOffset;            //用于移动移除动态处理偏移值

    private GameObject MoveObj;           //用于是否动态处理的节点

    public float fSpace = 10.0f;        //孩子节点相互的空间

    public float fPicOffset;

    public bool bTestRemove = false;
    public bool bTestAdd = false;

    public Transform RemoveTran;
    public Transform AddTrans;

    /// <summary>
    /// One line: its text, its background, and its height including fPicOffset.
    /// </summary>
    class ChildMemberData
    {
        public Transform Pictrans;
        public Transform TextTrans;
        public float fHeigth;
    }

    private List<ChildMemberData> ChildSizeList = new List<ChildMemberData>();         //子节点数据，已经排序位置的.该List用来取代trans(孩子节点).

    private List<ChildMemberData> BackUpList = new List<ChildMemberData>();               //备份，以免生成多余的垃圾.

    /// <summary>
    /// Background transforms are inserted at the front and texts appended at the back, so the first
    /// half holds backgrounds. MoveComplete relies on this split.
    /// </summary>
    private List<Transform> MoveChildList = new List<Transform>();

    // Use this for initialization
    void Start()
    {
        Init();
    }

    //初始化
    private void Init()
    {
        if (trans != null)
        {
            return;
        }
        trans = transform;
        MeRect = trans.GetComponent<RectTransform>();
        MoveObj = Util.Get<Transform>(trans.parent, "MoveObj").gameObject;
    }

    //追加一个孩子
    private void AddChildSize(Transform Textchild, Transform picChild, float fSize)
    {
        // Reuses the first pooled entry when one exists; either way the text is reparented under
        // this list.
        ChildMemberData member = null;
        if (BackUpList.Count > 0)
        {
            member = BackUpList[0];
            member.TextTrans = Textchild;
            member.TextTrans.SetParent(trans);
            member.fHeigth = fSize;
            member.Pictrans = picChild;
            BackUpList.RemoveAt(0);
            ChildSizeList.Add(member);
            return;
        }
        member = new ChildMemberData();
        member.TextTrans = Textchild;
        member.TextTrans.SetParent(trans);
        member.fHeigth = fSize;
        member.Pictrans = picChild;
        ChildSizeList.Add(member);
    }

 	
	//通过播报来进行追加一个孩子.广播刷新后，不需要重新已经添加的孩子,方便重复使用动画.
	public void AddChildByText(Transform BgTrans)
	{
		//通过BgTrans来匹配Child.
		if(BgTrans == null)
		{
			return;
		}
		Transform Child = BgTrans.GetChild(0);
		if(Child == null)
		{
			return;
		}
		// A text already in the list is not added twice.
		nCount = ChildSizeList.Count;
		for(int i=0;i<nCount;++i)
		{
			if(Child == ChildSizeList[i].TextTrans)
			{
				return;
			}
		}
		BgTrans.gameObject.SetActive(true);
		Child.gameObject.SetActive(true);
		// The background is sized to the text plus fPicOffset, and the list grows by that height
		// plus one spacing.
		Vector2 size = Child.GetComponent<RectTransform>().sizeDelta;
		size.y += fPicOffset;
		BgTrans.GetComponent<RectTransform>().sizeDelta = size;
		AddChildSize(Child, BgTrans, size.y);
		vMeSize = MeRect.sizeDelta;
		vMeSize.y += size.y + fSpace;
		MeRect.sizeDelta = vMeSize;
		if (ChildSizeList.Count == 1)
		{
			vPos = Vector3.zero;
		}
		else
		{
			// Starts from the previous line's bottom edge: its centre minus half its height. With
			// the previous line at -50, 40 high, a new 30-high line and spacing 10: -50 - 20 - 15
			// - 10 = -95. The first line starts from 0.
			vPos = ChildSizeList[ChildSizeList.Count - 2].TextTrans.localPosition;
			vPos.y -= ChildSizeList[ChildSizeList.Count - 2].fHeigth * 0.5f;
		}
		
		vPos.y -= size.y * 0.5f + fSpace;
		// During a slide the previous line sits under MoveObj, so the new line joins it there and
		// MoveComplete brings it back with the others.
		if (bAnimaing)
		{
			Child.SetParent(MoveObj.transform);
			MoveChildList.Add(Child);
			MoveChildList.Insert(0, BgTrans);
		}
		// The background joins the text's parent as the first sibling, so it is drawn behind the
		// texts.
		BgTrans.SetParent(Child.parent);
		BgTrans.SetAsFirstSibling();
		Child.localPosition = vPos;
		BgTrans.localPosition = vPos;
	}

    //移除一个孩子
    public void RemoveChild(Transform child)
    {
        // No removal while a slide is running, or for a missing or hidden line.
        if (bAnimaing || child == null || !child.gameObject.activeSelf)
        {
            return;
        }

        nCount = ChildSizeList.Count;

        for (int i = 0; i < nCount; ++i)
        {
            ChildMemberData member = ChildSizeList[i];
            if (member.TextTrans == child)
            {
                child.gameObject.SetActive(false);
                member.Pictrans.gameObject.SetActive(false);
                ChildSizeList.RemoveAt(i);
                // Removing the last line only shrinks the list; nothing needs to slide.
                if (i == nCount - 1)
                {
                    vMeSize = MeRect.sizeDelta;
                    vMeSize.y -= member.fHeigth + fSpace;
                    MeRect.sizeDelta = vMeSize;
                    member.TextTrans = null;
                    BackUpList.Add(member);
                    return;
                }

                //进行上层的动画来播放
                nCount--;
                vPos = Vector3.zero;
                // Later lines move up by the removed height plus spacing: 40 + 10 = 50. MoveObj is
                // reset to zero under this list, the later lines are moved into it, and it is
                // tweened by that amount over 0.4 seconds.
                vPos.y = member.fHeigth + fSpace;
                vMeSize = MeRect.sizeDelta;
                vMeSize.y -= vPos.y;
                MeRect.sizeDelta = vMeSize;
                MoveObj.transform.SetParent(trans);
                MoveObj.transform.localPosition = Vector3.zero;

                member.TextTrans = null;
                BackUpList.Add(member);

                MoveChildList.Clear();
                for (; i < nCount; ++i)
                {
                    MoveChildList.Add(ChildSizeList[i].TextTrans);
                    MoveChildList.Insert(0, ChildSizeList[i].Pictrans);
                    ChildSizeList[i].TextTrans.SetParent(MoveObj.transform);
                    ChildSizeList[i].Pictrans.SetParent(MoveObj.transform);
                    ChildSizeList[i].Pictrans.SetAsFirstSibling();
                }
                bAnimaing = true;
                iTween.Stop(MoveObj);
                iTween.MoveTo(MoveObj, iTween.Hash("position", vPos, "islocal", true, "time", 0.4f, "oncomplete", "MoveComplete", "oncompletetarget", this.gameObject));
                return;
            }
        }
    }

    //动画完成
    private void MoveComplete()
    {
        // SetParent keeps world positions, so the lines stay where the slide left them.
        // Backgrounds go first to stay behind the texts, and MoveObj goes back under the list's
        // parent.
        bAnimaing = false;

        nCount = MoveChildList.Count;

        for (int i = 0; i < nCount / 2; ++i)
        {
            MoveChildList[i].SetParent(trans);
            MoveChildList[i].SetAsFirstSibling();
        }
        for (int i = nCount / 2; i < nCount; ++i)
        {
            MoveChildList[i].SetParent(trans);
        }
        MoveObj.transform.SetParent(trans.parent);
    }

    // Update is called once per frame
    void Update()
    {
        // Inspector test flags, each consumed after one call.
        if (bTestRemove)
        {
            bTestRemove = false;
            RemoveChild(RemoveTran);
        }

        if (bTestAdd)
        {
            bTestAdd = false;
           AddChildByText(AddTrans);
        }
    }
}
