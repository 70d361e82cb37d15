/*
 * Gates each click by time, then passes it to Button. It then records the button's path with the
 * log manager, asks the Lua noviceguide module to hide its finger and plays the down sound if one
 * is set.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Button that ignores repeated clicks within one second, logs each click and plays a click sound.
    /// </summary>
    [AddComponentMenu("UI/Button", 30)]
    public class UINormalButton : Button
    {
        private UnityEngine.AudioSource audio;

        private LuaFramework.LogManager logmager;
        private LuaFramework.MusicManager musicmager;

        /// <summary>
        /// Starts at -10 so the first click passes. After a click accepted at 5.0 s, one at 5.8 s
        /// is dropped and one at 6.0 s is accepted, because only accepted clicks move the stamp.
        /// </summary>
        private float fClickTime = -10f;

        //可对每个button设置音效
        private string strDownSound = "btn_dianji";
        private string strUpSound = string.Empty;

        void Awake()
        {
            logmager = AppFacade.Instance.GetManager<LuaFramework.LogManager>("LogManager");
            musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (Time.time - fClickTime < 1)
            {
                return;
            }

            fClickTime = Time.time;


            base.OnPointerClick(eventData);

            string strName = string.Empty;
            string strPath = MathScr.GetPath(this.transform, out strName);
            logmager.AddDataToList(strName, strPath, string.Empty);

            Util.CallMethod("noviceguide", "showfingerobj", false);  //关掉新手指引

            if(strDownSound != string.Empty)
            {
                musicmager.Playsound(strDownSound, Vector3.zero, true);
            }
        }

        //设置音效
        public void SetBtnSound(string strDownName, string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }
    }

    
}
