using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LuaFramework
{
    /// <summary>
    /// One march line between two world tiles: its LineAnima and its endpoints, as grid
    /// coordinates and as map positions. The marches on it live in LineScr.
    /// </summary>
    public class WarLineData
    {
        public LineAnima LineScr;
        public Vector3 vSrcPos;
        public Vector3 vDestPos;
        public int nSrcX;
        public int nSrcY;
        public int nDestX;
        public int nDestY;

        public bool IsMe(int nSx, int nSy, int nDx, int nDy)
        {
            return nSrcX == nSx && nSrcY == nSy && nDestX == nDx && nDestY == nDy;
        }

        /// <summary>
        /// Puts an existing march, such as a returning one, on this line and starts it from its
        /// StartTime. The line takes the march's endpoints.
        /// </summary>
        public void AddNewMarchiObj(WarMarchData data, long curtime)
        {
            nSrcX = data.nSrcX;
            nSrcY = data.nSrcY;
            nDestX = data.nDestX;
            nDestY = data.nDestY;
            data.bFlag = true;
            data.bStartDestory = false;
            LineScr.AddMarchData(data);
            data.RefreshMarch(vSrcPos, vDestPos, curtime, LineScr.GetAngle(), LineScr.GetMarchManager(), data.nIcon);
        }

        /// <summary>
        /// Makes or updates the march of the hash's march_id on this line: a marker from the
        /// prefab under parent, its ids, times (ms) and speed (map units a second), then places it
        /// by the elapsed time and tweens it to the destination.
        /// </summary>
        public void CreateNewMarchObj(Hashtable hash, long curtime, Transform parent, GameObject prefab)
        {
            int nMarchID = Convert.ToInt32(hash["march_id"]);
            WarMarchData data = LineScr.GetMarchData(nMarchID);
            if (data == null || data.MarchObj == null)
            {
                data = new WarMarchData();
                data.MarchObj = GameObject.Instantiate<GameObject>(prefab);
                data.MarchObj.transform.SetParent(parent);
                data.MarchObj.transform.localScale = Vector3.one;
                data.MarchObj.name = nMarchID.ToString();
                Transform ship = data.MarchObj.transform.Find("Ship");
                data.ShipAnimator = ship != null ? ship.GetComponent<Animator>() : null;
                data.nMarchID = nMarchID;
                LineScr.AddMarchData(data);
            }
            data.nSrcX = nSrcX;
            data.nSrcY = nSrcY;
            data.nDestX = nDestX;
            data.nDestY = nDestY;
            data.vSrcPos = vSrcPos;
            data.vDestPos = vDestPos;
            data.nMarchbindid = Convert.ToInt32(hash["march_bindid"]);
            data.nOwnID = Convert.ToInt64(hash["owner"]);
            Hashtable alliance = hash["alliance"] as Hashtable;
            data.nAllianceID = alliance != null ? Convert.ToInt32(alliance["id"]) : 0;
            data.StartTime = Convert.ToInt64(hash["prog_start"]);
            data.EndTime = Convert.ToInt64(hash["prog_end"]);
            data.nMarchType = Convert.ToInt32(hash["march_type"]);
            data.nOccupyType = Convert.ToUInt16(hash["occupy_type"]);
            data.nIcon = Convert.ToInt16(hash["icon"]);
            float fTime = (data.EndTime - data.StartTime) / 1000f;
            data.fSpeed = fTime > 0 ? (vDestPos - vSrcPos).magnitude / fTime : 0;
            data.bFlag = true;
            data.RefreshMarch(vSrcPos, vDestPos, curtime, LineScr.GetAngle(), LineScr.GetMarchManager(), data.nIcon);
        }
    }

    /// <summary>
    /// One fight in progress: the march it belongs to, the attackers' soldiers and their facing,
    /// and the arrows and stones they shoot, which call WarManager back when they land.
    /// </summary>
    public class WarData
    {
        public bool bBattle;
        public WarMarchData CurData;
        public int nCurDir;
        public List<SoilderData> AtkList = new List<SoilderData>();

        public void StartAorwAnim(Vector3 vFrom, Vector3 vTo, float fTime, string strCallBack)
        {
            WarManager mgr = AppFacade.Instance.GetManager<WarManager>("WarManager");
            Shoot(mgr, mgr.GetArowPre(), vFrom, vTo, fTime, strCallBack);
        }

        public void StartMangoneAnima(Vector3 vFrom, Vector3 vTo, float fTime)
        {
            WarManager mgr = AppFacade.Instance.GetManager<WarManager>("WarManager");
            Shoot(mgr, mgr.GetStonePre(), vFrom, vTo, fTime, "OnStoneObjAnimaComplete");
        }

        /// <summary> Flies a projectile inside the march object, then calls strCallBack(obj) on WarManager. </summary>
        private void Shoot(WarManager mgr, GameObject pre, Vector3 vFrom, Vector3 vTo, float fTime, string strCallBack)
        {
            GameObject obj = GameObject.Instantiate<GameObject>(pre);
            obj.transform.SetParent(CurData.MarchObj.transform, false);
            obj.transform.localPosition = vFrom;
            obj.SetActive(true);
            iTween.MoveTo(obj, iTween.Hash("position", vTo, "time", fTime, "islocal", true, "easetype", iTween.EaseType.linear,
                "oncomplete", strCallBack, "oncompletetarget", mgr.gameObject, "oncompleteparams", obj));
        }
    }
}
