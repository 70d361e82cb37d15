/*
 * Lays out the active children of this RectTransform from the top down, either one per line or
 * packed into centred rows that wrap at the list's width, then sets its own height to fit and can
 * reset its scroll position. RefreshList drives all of it: it pools the previous ChildMemberData
 * entries, refreshes nested SpecialList children first, measures the remaining children, sorts
 * them and hands the rows (ListData) to a UIScrollRect on the parent. Init runs lazily once,
 * caching the parent scroll rect, the visible height and the row width, so Resize must be called
 * to pick up a new width. A refresh can come from Start, from setting bRefreshUI, or later through
 * OpenList's timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// 特殊列表
/// </summary>
public class SpecialList : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Also serves as Init's once-only flag: once set, Init returns early.
    /// </summary>
    protected UnityEngine.Transform trans;              //孩子节点.(需要自动排序的)
    protected UnityEngine.RectTransform MeRect;          //自身
    protected int nCount;                   //自身的孩子数量
    protected UnityEngine.Vector2 vMeSize;               //自身的尺寸
    protected UnityEngine.Vector3 vPos;                  //偏移位置
    protected UnityEngine.Vector2 vAnchor;           //锚点
    protected float fTotalHeight;           //全部子集的高度
    protected float fLastHeight;            //最后的子集高度
    protected float fLastW;                 //一行中最后子集的宽度

    protected bool bAnimaing;               //是否已经在动作中了.
    protected float fMoveOffset;            //用于移动移除动态处理偏移值

    protected UnityEngine.GameObject MoveObj;           //用于是否动态处理的节点

    protected UnityEngine.UI.UIScrollRect ParentScr;          //父滚动条

    protected System.Collections.Generic.List<ChildMemberData> ChildSizeList = new System.Collections.Generic.List<ChildMemberData>();         //子节点数据，已经排序位置的.该List用来取代trans(孩子节点).

    /// <summary>
    /// Entries released by RefreshList and by the sort passes wait here, and GetChildData reuses
    /// them before any new entry is created.
    /// </summary>
    protected System.Collections.Generic.Queue<ChildMemberData> BackUpList = new System.Collections.Generic.Queue<ChildMemberData>();               //备份，以免生成多余的垃圾.

    protected UIChildChangeCtr ChangeCtr;
    /// <summary>
    /// Height of the visible area: the parent's height when the parent has a UIScrollRect,
    /// otherwise this list's own height. It is used only when scrolling to the bottom.
    /// </summary>
    protected float fShowRectY;        //当前显示的横条的Y轴
    private TimerManager timemager;

    public UnityEngine.Vector2 vSpace = new UnityEngine.Vector2(10.0f, 10.0f);        //孩子节点相互的空间(X-Y轴)

    public float topHeight = 10;                               //最上偏底的高度

    /// <summary>
    /// One entry per laid-out row, or per child when not using rows; each sort rebuilds it and it
    /// is then passed to ParentScr.
    /// </summary>
    private System.Collections.Generic.List<SpecialListMember> ListData = new System.Collections.Generic.List<SpecialListMember>();   //仅用于父节点来搜索子节点,为了更加容易且效率更高.

    public bool refreshOnStart;
    public bool bRow;               //是不是横条的，如果不进行排序为false.
    public UnityEngine.RectTransform BGRect;        //背景滚动条滚动
    /// <summary>
    /// Wrapping width for row layout, read from this RectTransform's width in Init and otherwise
    /// only in Resize.
    /// </summary>
    private float fMaxW;                    //最大的行宽度
    /// <summary>
    /// Setting this makes the next Update run RefreshList(0) once.
    /// </summary>
    public bool bRefreshUI;

    void Start()
    {
        if(refreshOnStart)
        {
            RefreshList(0);
        }
    }

    void Update()
    {
        if(bRefreshUI)
        {
            bRefreshUI = false;
            RefreshList(0);
        }
    }

    private void Init()
    {
        // RefreshList and OpenList call this, so setup happens on first use. It reads components
        // from transform.parent, so the list needs a parent.
        if (trans != null)
        {
            return;
        }
        trans = transform;

        timemager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");

        ChangeCtr = transform.GetComponent<UIChildChangeCtr>();
        ParentScr = transform.parent.GetComponent<UnityEngine.UI.UIScrollRect>();

        MeRect = trans.GetComponent<UnityEngine.RectTransform>();
        fMaxW = MeRect.sizeDelta.x;

        if (ParentScr != null)
        {
            fShowRectY = transform.parent.GetComponent<UnityEngine.RectTransform>().sizeDelta.y;
        }
        else
        {
            fShowRectY = MeRect.sizeDelta.y;
        }

        // MoveObj is looked up by name under the parent and may be absent.
        UnityEngine.Transform moveTrans = Util.Get<UnityEngine.Transform>(this.trans.parent, "MoveObj");
        if (moveTrans != null)
        {
            MoveObj = moveTrans.gameObject;
        }
    }

    public void ClearScrollList()
    {
        if (ParentScr != null)
        {
            ParentScr.ClearChildList();
        }
    }

    public void OpenList(float ftime,int nChildCount)
    {
        Init();
        // Delays under 0.01 seconds refresh at once. Otherwise the timer calls back with
        // nChildCount as its parameter, which is converted back to int.
        if (ftime < 0.01f)
        {
            RefreshList(nChildCount);
        }
        else
        {
            timemager.StartAllTimer();
            timemager.Add(ftime, p =>
            {
                RefreshList(System.Convert.ToInt32(p));
            }, nChildCount);
        }
    }

    /// <summary>
    /// 延迟刷新
    /// </summary>
    /// <param name="fTime">延迟时间</param>
    /// <returns></returns>
    IEnumerator StartList(int nChildCount, float fTime = 1.0f)
    {
        // Waits fTime seconds, then refreshes with the given child count.
        yield return new WaitForSeconds(fTime);
        RefreshList(nChildCount);
    }

    //不分行排序,直接进行排序(适用于竖排)
    protected void AddChildSize(RectTransform child, float fSize, float fWSize = 0.0f)
    {
        // GetChildData already adds a reused entry to ChildSizeList, so only a new entry is added
        // here; either way the child is recorded once.
        ChildMemberData member = GetChildData();
        if (member != null)
        {
            member.ChildTrans = child;
            member.fW = fWSize;
            member.fHeigth = fSize;
            return;
        }
        member = new ChildMemberData();
        member.ChildTrans = child;
        member.fHeigth = fSize;
        member.fW = fWSize;
        ChildSizeList.Add(member);

    }

    //获取一个孩子节点的数据
    protected ChildMemberData GetChildData()
    {
        // Hands out the oldest released entry first, and returns null when the pool is empty.
        if (BackUpList.Count > 0)
        {
            ChildMemberData child = BackUpList.Dequeue();
            ChildSizeList.Add(child);
            return child;
        }
        return null;
    }

    /// <summary>
    /// 刷新列表
    /// </summary>
    /// <param name="nChildCount">列表子节点数量.如果为0，则按孩子节点数量.</param>
    /// <param name="nReset">重置方式,默认拉上，1拉下，2设置到底</param>
    public void RefreshList(int nChildCount, int nReset = 0)
    {
        Init();
        if (ChangeCtr != null)
        {
            ChangeCtr.ResumeParent();
        }

        nCount = nChildCount;
        // Zero means all children; a larger count is still capped at childCount by the loops
        // below.
        nCount = (nCount == 0) ? trans.childCount : nCount;

        // Each previous entry is detached from its transform and pooled before measuring, so no
        // transform from an earlier refresh stays in the list.
        for (int i = 0; i < ChildSizeList.Count; ++i)
        {
            ChildSizeList[i].ChildTrans = null;
            BackUpList.Enqueue(ChildSizeList[i]);
        }
        ChildSizeList.Clear();

        //刷新子列表.
        for (int i = 0; i < nCount && i < trans.childCount; ++i)
        {
            UnityEngine.Transform childTrans = trans.GetChild(i);
            if (childTrans == null || (!childTrans.gameObject.activeSelf))
            {
                continue;
            }

            // Nested lists are refreshed first, so their heights are final before the next pass
            // reads sizeDelta.
            SpecialList scr = childTrans.GetComponent<SpecialList>();
            if (scr == null)
            {
                continue;
            }
            scr.RefreshList(0);
        }

        for (int i = 0; i < nCount && i < trans.childCount; ++i)
        {
            UnityEngine.Transform childTrans = trans.GetChild(i);
            if (childTrans == null || (!childTrans.gameObject.activeSelf))
            {
                continue;
            }

            UnityEngine.RectTransform rect = childTrans.GetComponent<UnityEngine.RectTransform>();
            // Children with zero or negative height are left out of the layout.
            if (rect.sizeDelta.y > 0.0f)
            {
                AddChildSize(rect, rect.sizeDelta.y,rect.sizeDelta.x);
            }
        }

        if (bRow)        //行排序
        {
            SortRowChild(nReset);
        }
        else     //不行排序
        {
            SortChild(nReset);
        }

        if (ChangeCtr != null)
        {
            ChangeCtr.StartChangeParent();
        }

        // ListData is complete only after sorting, so the scroll rect receives it last, together
        // with the vertical spacing.
        if (ParentScr != null)
        {
            ParentScr.SetChildList(ListData, vSpace.y);
        }
    }

    //计算孩子的总长度.
    private float CacluateChildW()
    {
        // Sums width plus spacing for each usable entry, then removes the trailing spacing. Widths
        // 80 and 110 with spacing 10 give 90 + 120 - 10 = 200. With no usable entries it returns
        // -vSpace.x.
        float fW = 0.0f;
        for (int i = 0; i < ChildSizeList.Count; ++i)
        {
            ChildMemberData member = ChildSizeList[i];
            if (member.ChildTrans == null || (!member.ChildTrans.gameObject.activeSelf) || member.fHeigth < 0.01f)
            {
                continue;
            }
            fW += member.fW + vSpace.x;
        }

        return fW-vSpace.x;
    }

    //以行方式排序(适用于横排方式)
    private void SortRowChild(int nReset = 0)
    {
        ListData.Clear();

        vPos = UnityEngine.Vector3.zero;
        // Height starts with one spacing above and one below, and each row adds its height plus
        // one spacing.
        fTotalHeight = vSpace.y * 2.0f;
        fLastHeight = 0.0f;
        fLastW = 0.0f;

        vAnchor = UnityEngine.Vector2.zero;


        float fMyW = fMaxW;
        float fW = CacluateChildW();

        float fFirstPosW = -fMyW * 0.5f;        //最左边的位置.
        // If everything fits on one line, the start is shifted to center the line; the first child
        // begins one spacing after the start. For width 400, content 200 and spacing 10:
        // -200 + 100 - 10 = -110, so the line spans -100..100.
        if (fW <= fMyW)
        {
            fFirstPosW += (fMyW - fW) * 0.5f - vSpace.x;
        }

        vPos.x = fFirstPosW + vSpace.x;

        SpecialListMember member = null;

        //开始排序
        fW = 0.0f;
        for (int i = 0; i < ChildSizeList.Count; ++i)
        {
            ChildMemberData child = ChildSizeList[i];
            // Entries whose transform is gone, inactive or flat are pooled and removed; i-- keeps
            // the loop from skipping the next entry.
            if (child.ChildTrans == null || (!child.ChildTrans.gameObject.activeSelf) || child.fHeigth < 0.01f)
            {
                BackUpList.Enqueue(child);
                ChildSizeList.RemoveAt(i--);
                continue;
            }

            // A child that would run past the width starts a new row. A first child wider than the
            // row also takes this branch and opens the first row.
            if (fLastW + child.fW + vSpace.x > fMyW)       //超过一行后,计算高度.
            {
                fW = fW < (fLastW + child.fW + vSpace.x) ? (fLastW + child.fW + vSpace.x) : fW;

                fLastW = vSpace.x + child.fW;
                // The new row's used width becomes one spacing plus this child, and the child's
                // left edge sits one spacing in from the row start.
                vPos.x = fFirstPosW + vSpace.x + child.fW * 0.5f;

                fTotalHeight += child.fHeigth + vSpace.y;
                // Rows step down by half the new row's height, one spacing and half the previous
                // row's height, so each row's height comes from its first child. With spacing 10
                // and rows 40 then 60 high: -(20+10+0) = -30, then -30-(30+10+20) = -90. The total
                // height is 20+50+70 = 140.
                vPos.y = vPos.y - ((child.fHeigth * 0.5f + vSpace.y + fLastHeight));
                fLastHeight = child.fHeigth * 0.5f;

                // Anchored at the top centre with a centred pivot, so positions are measured from
                // the list's top middle.
                vAnchor.x = 0.5f;
                vAnchor.y = 1.0f;
                child.ChildTrans.anchorMin = vAnchor;
                child.ChildTrans.anchorMax = vAnchor;
                vAnchor.y = 0.5f;
                child.ChildTrans.pivot = vAnchor;

                child.ChildTrans.anchoredPosition3D = vPos;
                member = new SpecialListMember();
                member.fHeight = child.fHeigth;
                member.ChildList.Add(child.ChildTrans);
                member.ScrList.Add(child.ChildScr);
                ListData.Add(member);
            }
            else
            {
                // The first child of the first row opens that row here, using the same vertical
                // step as a wrap.
                if(member == null)
                {
                    member = new SpecialListMember();
                    member.fHeight = child.fHeigth;
                    ListData.Add(member);

                    fTotalHeight += child.fHeigth + vSpace.y;
                    vPos.y = vPos.y - ((child.fHeigth * 0.5f + vSpace.y + fLastHeight));
                    fLastHeight = child.fHeigth * 0.5f;
                }

                // Each child is placed after the width already used plus one spacing. With the
                // centred start -110, widths 80 then 110 land at -60 and 45, spanning -100 to 100.
                vPos.x = fFirstPosW + fLastW + child.fW * 0.5f + vSpace.x;
                fLastW += child.fW + vSpace.x;

                vAnchor.x = 0.5f;
                vAnchor.y = 1.0f;
                child.ChildTrans.anchorMin = vAnchor;
                child.ChildTrans.anchorMax = vAnchor;
                vAnchor.y = 0.5f;
                child.ChildTrans.pivot = vAnchor;

                child.ChildTrans.anchoredPosition3D = vPos;
                member.ChildList.Add(child.ChildTrans);
                member.ScrList.Add(child.ChildScr);

                fW = fW < fLastW ? fLastW : fW;
            }
        }

        fW += vSpace.x * 2.0f;
        // Only this list's height changes; its width stays as it was.
        vMeSize = MeRect.sizeDelta;
        vMeSize.y = fTotalHeight;
        MeRect.sizeDelta = vMeSize;

        // The background gets the content height and the full row width.
        if (BGRect != null)
        {
            vMeSize = UnityEngine.Vector2.zero;
            vMeSize.y = fTotalHeight;
            fW += 20.0f;
            vMeSize.x = fMaxW;
            BGRect.sizeDelta = vMeSize;
        }

        vPos = UnityEngine.Vector3.zero;

        // 0 scrolls back to the top, 1 keeps the current position, 2 shows the bottom. A total of
        // 500 in a 300-high view gives y 200, and content shorter than the view stays at 0.
        switch (nReset)
        {
            case 0:
                MeRect.anchoredPosition3D = UnityEngine.Vector3.zero;
                break;
            case 1:     //无需重置
                break;
            case 2:
                if (fShowRectY < fTotalHeight)          //到底的位置.
                {
                    vPos.y = fTotalHeight - fShowRectY;
                }
                MeRect.anchoredPosition3D = vPos;
                break;
        }
    }

    //不行排序，按默认排序.
    private void SortChild(int nReset = 0)
    {
        ListData.Clear();

        vPos = UnityEngine.Vector3.zero;
        fTotalHeight = vSpace.y * 2.0f;
        // If the spacing is near zero, the starting height falls back to 10.
        fTotalHeight = fTotalHeight < 0.1 ? 10.0f : fTotalHeight;
        // topHeight takes the place of the previous child's half-height, so the first child's
        // centre sits topHeight + spacing + half its height below the top: 10 + 10 + 20 = 40 for a
        // 40-high child.
        fLastHeight = topHeight;

        vAnchor = UnityEngine.Vector2.zero;

        for (int i = 0; i < ChildSizeList.Count; ++i)
        {
            ChildMemberData child = ChildSizeList[i];
            if (child.ChildTrans == null || (!child.ChildTrans.gameObject.activeSelf) || child.fHeigth < 0.01f)
            {
                BackUpList.Enqueue(child);
                ChildSizeList.RemoveAt(i--);
                continue;
            }
            
            // Each child becomes its own ListData row.
            SpecialListMember member = new SpecialListMember();
            member.fHeight = child.fHeigth;
            member.ChildList.Add(child.ChildTrans);
            member.ScrList.Add(child.ChildScr);
            ListData.Add(member);

            fTotalHeight += child.fHeigth + vSpace.y;
            vPos.y = vPos.y - ((child.fHeigth * 0.5f + vSpace.y + fLastHeight));
            fLastHeight = child.fHeigth * 0.5f;

            vAnchor.x = 0.5f;
            vAnchor.y = 1.0f;
            child.ChildTrans.anchorMin = vAnchor;
            child.ChildTrans.anchorMax = vAnchor;
            vAnchor.y = 0.5f;
            child.ChildTrans.pivot = vAnchor;

            child.ChildTrans.anchoredPosition3D = vPos;
        }

        vMeSize = MeRect.sizeDelta;
        vMeSize.y = fTotalHeight;
        MeRect.sizeDelta = vMeSize;

        vPos = UnityEngine.Vector3.zero;

        switch (nReset)            //到顶的位置
        {
            case 0:
                MeRect.anchoredPosition3D = UnityEngine.Vector3.zero;
                break;
            case 1:     //无需重置
                break;
            case 2:
                if (fShowRectY < fTotalHeight)          //到底的位置.
                {
                    vPos.y = fTotalHeight - fShowRectY;
                }
                MeRect.anchoredPosition3D = vPos;
                break;
        }
    }

    //重新获取最大行宽度
    public void Resize()
    {
        // Call this after the list's width changes. Init reads the width only once, and only the
        // row layout uses it.
        UnityEngine.RectTransform rect = transform.GetComponent<UnityEngine.RectTransform>();
        fMaxW = rect.sizeDelta.x;
    }
}
