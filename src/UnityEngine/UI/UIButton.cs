/*
 * Extends Unity's Button so that each press and release, after the base pointer handling, asks the
 * MusicManager from AppFacade to play a named sound at the origin. The press sound starts as
 * btn_dianji and the release sound as empty. An empty name plays nothing, so by default only the
 * press makes a sound; UIButton1 and UIButton2 add nothing.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Button that plays a sound on press and another on release (SetBtnSound).
    /// </summary>
    public class UIButton : Button
    {
        private string strDownSound = "btn_dianji";
        private string strUpSound = string.Empty;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            PlaySound(strDownSound);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            PlaySound(strUpSound);
        }

        void PlaySound(string strName)
        {
            if (strName != string.Empty)
            {
                AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager").Playsound(strName, Vector3.zero, true);
            }
        }

        //设置音效
        public void SetBtnSound(string strDownName, string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }
    }

    public class UIButton1 : UIButton
    {
    }

    public class UIButton2 : UIButton
    {
    }
}
