/*
 * ScrollRect that shows only the rows near the visible area. Rows arrive as SpecialListMember
 * entries stacked from the content's start, with fSpace before the first row and after each one.
 * Every scroll value change reruns RefreshUIList, which activates the children of rows overlapping
 * the viewport widened by 100 units at each end. It can also ask a UIBindChild_List for another
 * node when the last row comes into range, and call a Lua function once when the content is pulled
 * more than 100 units past its end.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using LuaInterface;

namespace UnityEngine.UI
{
    public class UIScrollRect : ScrollRect
    {
        protected List<SpecialListMember> ChildList;  //列表所包含的UI列表
        protected float fSpace = 0f;   //列表顶部空距离
        protected float fUIHeitht = 0f;  //滚动窗口高度
                
        protected Transform ListTrans;
        protected ScrollRect.ScrollRectEvent call ;

        protected UIChatList childscr = null;
        protected UIBindChild_List listScript = null;  //滚动列表脚本
        protected LuaInterface.LuaFunction luacall = null;

        private bool bSendMsg = false;

        public UIScrollRect()
            : base()
        {

        }

        void Awake()
        {
            UnityEngine.RectTransform trans = transform.GetComponent<RectTransform>();
            // The height is read from sizeDelta only here and in Resize, which must be called when
            // the rect's height changes.
            fUIHeitht = trans.sizeDelta.y;

            call = new ScrollRect.ScrollRectEvent();
            call.AddListener(ValueChange);
            // Assigning a new event replaces any listeners set on onValueChanged before Awake.
            onValueChanged = call;

            if (content != null)
            {
                childscr = content.GetComponent<UIChatList>();
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }

        public override void OnScroll(PointerEventData data)
        {
            base.OnScroll(data);
        }

        //设置封装后UI列表
        public void SetChildList(List<SpecialListMember> datalist,  float fValue)
        {
            // The list itself is kept, not copied, so with UIChatList it is the static list that
            // SetTable clears and refills.
            ChildList = datalist;
            fSpace = fValue;
            RefreshUIList();
        }

        //清空封装后的UI列表
        public void ClearChildList()
        {
            if (ChildList != null)
            {
                ChildList = null;
            }
        }

        public void ValueChange(Vector2 vpos)
        {
            //整理当前UI列表
            RefreshUIList();
            // The Lua latch clears once the normalized vertical position is exactly 0, the bottom
            // end in ScrollRect's convention.
            if(bSendMsg && vpos.y == 0.0f)
            {
                bSendMsg = false;
            }
        }

        public void SetLuaFun(LuaFunction fun)
        {
            luacall = fun;
        }

        //根据滚动的值进行相应的UI处理
        virtual protected void RefreshUIList()
        {
            if (content == null || ChildList == null)
            {
                return;
            }
            
            // Row offsets grow from the content's start and are compared with the anchored y
            // widened by 100. Example: a 500-unit viewport at anchored y 300, with fSpace 10 and
            // 100-unit rows, gives a range of 200 to 900. Row 0 (10 to 120) is hidden, row 1 (120
            // to 230) shows, row 8 starting at 890 shows and row 9 at 1000 is hidden.
            float fUIUP = content.anchoredPosition.y - 100f;
            float fUIDown = content.anchoredPosition.y + fUIHeitht + 100f;

            float fHeight = fSpace;
            float fRowEnd = 0f;
            for (int i = 0; i < ChildList.Count; i++)
            {
                SpecialListMember data = ChildList[i];
                fRowEnd = fHeight + data.fHeight + fSpace;
                if (fHeight < fUIUP)
                {
                    for(int j = 0; j < data.ChildList.Count; j++)
                    {
                        data.ChildList[j].gameObject.SetActive(fRowEnd > fUIUP);

                    }
                }
                else
                {
                    for(int j = 0; j < data.ChildList.Count; j++)
                    {
                        data.ChildList[j].gameObject.SetActive(fHeight < fUIDown);
                    }
                }

                // Only the last row is checked, so listScript is asked for a new node on every
                // refresh while the list's end starts above the lower bound.
                if (i == ChildList.Count - 1 && fHeight < fUIDown && listScript != null)
                {
                    listScript.CreateNextNode();
                }

                fHeight = fRowEnd;
            }

            //如果有lua注册函数，并且可以滚动了，滚动高度超过100的时候调用lua 的函数
            if (luacall != null && !bSendMsg)
            {
                // Fires only when the content is taller than the viewport and dragged more than
                // 100 units past its bottom edge; with content 2000 and viewport 500 that means
                // anchored y above 1600.
                if (content.sizeDelta.y - fUIHeitht > 0)
                {
                    if (content.anchoredPosition.y > content.sizeDelta.y - fUIHeitht + 100 )
                    {
                        bSendMsg = true;
                        luacall.Call();
                    }
                }
            }
        }

        public void SetList(UIBindChild_List script)
        {
            listScript = script;
        }

        //重新设置当前窗口高度
        public void Resize()
        {
            UnityEngine.RectTransform trans = transform.GetComponent<RectTransform>();
            fUIHeitht = trans.sizeDelta.y;
        }

    }
}
