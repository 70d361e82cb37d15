/*
 * Chat variant of UIScrollRect that culls rows the same way. It toggles each child through its
 * UiChatMember, else by name through the Lua side of UIChatList, else by SetActive. It neither
 * requests new nodes nor calls the Lua function. After culling it reports a pull past the top, and
 * the reading position near the bottom, to UIChatList.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    public class UIScrollRect1 : UIScrollRect
    {
        public UIScrollRect1()
            : base()
        {

        }

        override protected void RefreshUIList()
        {
            if (content == null || ChildList == null)
            {
                return;
            }
            
            float fUIUP = content.anchoredPosition.y - 100f;
            float fUIDown = content.anchoredPosition.y + fUIHeitht + 100f;

            float fHeight = fSpace;
            float fRowEnd = 0f;
            for (int i = 0; i < ChildList.Count; i++)
            {
                SpecialListMember data = ChildList[i];
                fRowEnd = fHeight + data.fHeight + fSpace;    //上下偏置距离
                if (fHeight < fUIUP)
                {
                    // Only indices present in both lists are handled; rows built by
                    // UIChatList.SetTable have the same count in each.
                    for (int j = 0; j < data.ChildList.Count && j < data.ScrList.Count; j++)
                    {
                        if (data.ScrList[j] != null)
                        {
                            ((UiChatMember)data.ScrList[j]).SetUiActive(fRowEnd > fUIUP);
                        }
                        else if (childscr != null)
                        {
                            childscr.SetUIAcitiveByName(data.ChildList[j].name, fRowEnd > fUIUP);
                        }
                        else
                        {
                            data.ChildList[j].gameObject.SetActive(fRowEnd > fUIUP);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < data.ChildList.Count && j < data.ScrList.Count; j++)
                    {
                        if (data.ScrList[j] != null)
                        {
                            ((UiChatMember)data.ScrList[j]).SetUiActive(fHeight < fUIDown);
                        } else if (childscr != null)
                        {
                            childscr.SetUIAcitiveByName(data.ChildList[j].name, fHeight < fUIDown);
                        }
                        else
                        {
                            data.ChildList[j].gameObject.SetActive(fHeight < fUIDown);
                        }
                    }
                }

                fHeight = fRowEnd;
            }

            if (childscr != null)
            {
                // Anchored y below -100 means the content is pulled more than 100 units past its
                // top.
                if(content.anchoredPosition.y < -100)
                {
                    childscr.CheckUP();
                }
                else if (content.sizeDelta.y > fUIHeitht)
                {
                    // With content 2000 and viewport 500 the bottom sits at anchored y 1500. Above
                    // 1600 calls CheckDown, below 1400 turns view mode on, and 1400 to 1600 turns
                    // it off. Content no taller than the viewport reports nothing but CheckUP.
                    if (content.anchoredPosition.y + fUIHeitht > content.sizeDelta.y + 100)
                    {
                        childscr.CheckDown();
                    } else if (content.anchoredPosition.y + fUIHeitht < content.sizeDelta.y - 100)
                    {
                        childscr.SetViewChatMode(true);
                    }
                    else
                    {
                        childscr.SetViewChatMode(false);
                    }
                }
            }
        }
    }
}
