/*
 * Button for scroll lists that animates the press itself and raises the click on release. Pressing
 * tweens the button and any following objects down by positionOffset and swaps in their pressed
 * sprites. Releasing tweens them back to the positions stored in Awake and restores their sprites.
 * The click fires only when the pointer is still over the button and no drag took place; the log
 * entry and the Lua hint hiding then wait for the return tween to finish, while other releases do
 * them at once.
 */
using LuaFramework;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// 滚动窗口当中的button
    /// </summary>
    public class UIButton3 : Button
    {
        public Vector3 positionOffset = new Vector3(0f, -10f, 0f);
        public List<Button3GroupArray> followGroup = new List<Button3GroupArray>(); //跟随

        private Transform CurTrans;
        private Vector3 vSmallScale = new Vector3(0.96f, 0.96f, 0.96f);
        private Vector3 vBigScale = new Vector3(1.03f, 1.03f, 1.03f);

        private float fDownTime = 0.1f;
        private float fUPTime = 0.05f;
        private float fRecoveTime = 0.05f;
        private float fTime = 0.05f;
        private bool bClick = false;
        private Vector3 initPos;
        private Action call;
        /// <summary>
        /// True after a press or pointer enter, false after pointer exit or a release that ends a
        /// drag; it decides whether the release counts as a click.
        /// </summary>
        private bool bEnterBtn = true;

        /// <summary>
        /// Keyed by follower object and filled in Awake with its normal sprite and local position;
        /// ButtonAnima indexes it directly, so followGroup must not gain entries after Awake.
        /// </summary>
        public Dictionary<GameObject, Button3GroupArrayInitValue> followGroupInitValue = new Dictionary<GameObject, Button3GroupArrayInitValue>();

        private LuaFramework.MusicManager musicmager;
        private LuaFramework.LogManager logmager;

        private string strDownSound = string.Empty;
        private string strUpSound = string.Empty;

        void Awake()
        {
            CurTrans = this.transform;

            musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
            logmager = AppFacade.Instance.GetManager<LuaFramework.LogManager>("LogManager");
            //遍历所有跟随的obj，获取赋值obj以及初始化其值
            for (int i = 0; i < followGroup.Count; i++)
            {
                Button3GroupArrayInitValue value = new Button3GroupArrayInitValue();
                Image image = followGroup[i].obj.GetComponent<Image>();
                if(image != null)
                {
                    value.normalSprite = image.sprite;
                }else
                {
                    value.normalSprite = null;
                }

                value.initPos = followGroup[i].obj.transform.localPosition;
                followGroupInitValue[followGroup[i].obj] = value;
            }

            // Release always tweens back to this position, so if the button is moved after Awake,
            // each press snaps it back to where it was at Awake.
            initPos = this.transform.localPosition;
        }

        public void setbtnenable(bool bvalue)
        {
            if (bvalue)
            {
                // Runs the Selectable enable and disable handlers directly; the component's
                // enabled flag is not changed.
                OnEnable();
            }else
            {
                OnDisable();
            }
        }

        /// <summary>
        /// Receives iTween's oncomplete message with the PointerEventData passed as
        /// oncompleteparams. It runs the pending action once and clears it, then logs the button's
        /// path and tells Lua to hide the guide finger.
        /// </summary>
        void AnimaCompleteCall(object eventData)
        {
            if(call != null)
            {
                call();
            }

            call = null;
            bClick = false;

            string strName = string.Empty;
            string strPath = MathScr.GetPath(this.transform, out strName);
            if (logmager != null)
            {
                logmager.AddDataToList(strName, strPath, string.Empty);
            }

            Util.CallMethod("noviceguide", "showfingerobj", false);
        }

        //恢复原来的位置
        void ButtonAnima(PointerEventData eventData)
        {
            if(bEnterBtn)
            {
                // With the defaults the return waits fUPTime (0.05 s) and then takes fRecoveTime
                // (0.05 s); only this branch sends the completion message.
                iTween.MoveTo(this.gameObject, iTween.Hash("position", initPos, "islocal", true, "time", fRecoveTime, "delay", fUPTime, "oncomplete", "AnimaCompleteCall", "oncompletetarget", this.gameObject, "oncompleteparams", eventData));
            }else
            {
                iTween.MoveTo(this.gameObject, iTween.Hash("position", initPos, "islocal", true, "time", fRecoveTime, "delay", fUPTime));
            }
            
            this.DoStateTransition(SelectionState.Normal, true);
            for (int i = 0; i < followGroup.Count; i++)
            {
                if (followGroup[i].pressedSprite != null)
                {
                    // A follower that has a pressedSprite must carry an Image, since the
                    // GetComponent result is not checked here.
                    Image image = followGroup[i].obj.GetComponent<Image>();
                    image.sprite = followGroupInitValue[followGroup[i].obj].normalSprite;
                }

                if(followGroup[i].isFollow)
                {
                   iTween.MoveTo(followGroup[i].obj, iTween.Hash("position", followGroupInitValue[followGroup[i].obj].initPos, "islocal", true, "time", fRecoveTime, "delay", fUPTime));
                }
            }

            
        }

        //按钮按下效果
        void ButtonDownAnima()
        {
            // With the default offset of (0, -10, 0) the button sinks 10 units over fDownTime, 0.1
            // s.
            iTween.MoveBy(this.gameObject, positionOffset, fDownTime);
            this.DoStateTransition(SelectionState.Highlighted, true);
            for (int i = 0; i < followGroup.Count; i++)
            {
                if (followGroup[i].pressedSprite != null)
                {
                    Image image = followGroup[i].obj.GetComponent<Image>();
                    image.sprite = followGroup[i].pressedSprite;
                }

                if (followGroup[i].isFollow)
                {
                    iTween.MoveBy(followGroup[i].obj, positionOffset, fDownTime);
                }
            }

            bClick = false;
        }

        /// <summary>
        /// Left empty so the standard Button click path does nothing; OnPointerUp calls
        /// base.OnPointerClick instead.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
        }

        /// <summary>
        /// The base handler is not called, so the press visuals come only from ButtonDownAnima.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            bEnterBtn = true;
            ButtonDownAnima();
            bClick = true;

            if (strDownSound != string.Empty)
            {
                // No sound plays unless SetBtnSound has set a name, since both names start empty.
                musicmager.Playsound(strDownSound, Vector3.zero, true);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // A drag that starts on the button (the scroll list moving) ends the press as leaving
            // the button does.
            if (eventData.dragging)
            {
                bEnterBtn = false;
            }
            ButtonAnima(eventData);

            // The click is raised only for a release over the button.
            if (bEnterBtn)
            {
                base.OnPointerClick(eventData);
            }

            if (strUpSound != string.Empty)
            {
                musicmager.Playsound(strUpSound, Vector3.zero, true);
            }


            // A release over the button logs and hides the hint in AnimaCompleteCall; any other
            // release does it here.
            if (bEnterBtn)
            {
                return;
            }
            string strName = string.Empty;
            string strPath = MathScr.GetPath(this.transform, out strName);
            if(logmager != null)
            {
                logmager.AddDataToList(strName, strPath, string.Empty);
            }

            Util.CallMethod("noviceguide", "showfingerobj", false);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            bEnterBtn = true;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            bEnterBtn = false;
        }

        //设置音效
        public void SetBtnSound(string strDownName, string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }
    }
}
