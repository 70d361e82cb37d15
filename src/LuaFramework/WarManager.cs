/*
 * Tracks active war marches by their `nMarchbindid`, plays a timed bombing effect for each, and
 * handles the completion callbacks of attack animations. `AddWar` stores the march and starts
 * `StartAtkAnima`. That coroutine puts an attack effect at the destination, destroys the march
 * object, and fires random bomb animations over ten rounds. It then removes the effect and the
 * dictionary entry and calls `marchmager.RefreshMarchData`. Arrow, stone and attack prefabs are
 * loaded from `Resources` on first use and cached until `Reset`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LuaFramework
{
    public class WarManager : Base
    {
        /// <summary>
        /// Distances of the four group start points from the origin, before the 45 upward shift
        /// added in `TestRefresh`.
        /// </summary>
        private const float fTestH = 80f;

        private const float fTestW = 95f;

        /// <summary>
        /// Step between neighbouring points along each diagonal.
        /// </summary>
        private const float fTestOffset = 30f;

        /// <summary>
        /// Sixteen points in four groups of four, filled once in `Awake`; `Reset` sets it to null
        /// and nothing here fills it again.
        /// </summary>
        public Vector3[] vPosArray;

        int nCount;

        GameObject ArowPre;

        GameObject StonePre;

        GameObject AtkPre;

        /// <summary>
        /// Full-path state hash computed in `Awake`, so `Play` in the coroutine targets that state
        /// on layer 0.
        /// </summary>
        int BombHash;

        /// <summary>
        /// Keyed by `nMarchbindid`; `AddWar` ignores repeats, so each id has at most one entry and
        /// one running coroutine.
        /// </summary>
        Dictionary<int, WarMarchData> WarList = new Dictionary<int, WarMarchData>();

        private void Awake()
        {
            BombHash = Animator.StringToHash("Base Layer.citybomb");
            TestRefresh();
        }

        // 退出游戏时要释放相关资源
        public void ResetWarMarch()
        {
            // Calls `DestroyMe` on each entry, whereas `ClearWar` destroys only each `MarchObj`.
            foreach (KeyValuePair<int, WarMarchData> pair in WarList)
            {
                pair.Value.DestroyMe();
            }

            WarList.Clear();
        }

        /// <summary>
        /// Each group starts at a corner of a diamond and steps 30 units along a diagonal per
        /// index, with index 0 being the corner itself. For example, `vPosArray[1]` = (0,125,0) +
        /// (-0.707,-0.707)·30 ≈ (-21.2,103.8,0).
        /// </summary>
        private void TestRefresh()
        {
            float fBase = 45f;

            vPosArray = new Vector3[4 * 4];

            Vector3 vStart = new Vector3(0f, fTestH + fBase, 0f);

            Vector3 vOffset = Vector3.zero;

            vOffset.x = -1f;
            vOffset.y = -1f;

            //往右上角玩发
            for (int n = 0; n < 4; n++)
            {
                vPosArray[n] = vStart + vOffset.normalized * fTestOffset * n;
            }
            //左上
            vStart.y = 0f + fBase;
            vStart.x = -fTestW;

            vOffset.x = 1f;
            vOffset.y = -1f;

            for (int n = 0; n < 4; n++)
            {
                vPosArray[n + 4] = vStart + vOffset.normalized * fTestOffset * n;
            }
            //右下
            vStart.x = 0f;
            vStart.y = -fTestH + fBase;

            vOffset.x = 1f;
            vOffset.y = 1f;

            for (int n = 0; n < 4; n++)
            {
                vPosArray[n + 8] = vStart + vOffset.normalized * fTestOffset * n;
            }
            //左下
            vStart.x = fTestW;
            vStart.y = 0f + fBase;

            vOffset.x = -1f;
            vOffset.y = 1f;

            for (int n = 0; n < 4; n++)
            {
                vPosArray[n + 12] = vStart + vOffset.normalized * fTestOffset * n;
            }

        }

        /// <summary>
        /// Returns null when the id is not registered.
        /// </summary>
        public WarMarchData GetWarData(int nID)
        {
            if (WarList.ContainsKey(nID))
            {
                return WarList[nID];
            }

            return null;
        }

        /// <summary>
        /// Running `StartAtkAnima` coroutines keep going after this; their later `EndWar` call
        /// finds no entry and does nothing.
        /// </summary>
        public void ClearWar()
        {
            foreach (KeyValuePair<int, WarMarchData> pair in WarList)
            {
                if (pair.Value.MarchObj != null)
                {
                    Object.Destroy(pair.Value.MarchObj);
                }
            }

            WarList.Clear();
        }

        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public void EndWar(int nID)
        {
            if (WarList.ContainsKey(nID))
            {
                WarList.Remove(nID);
            }
        }

        public GameObject GetArowPre()
        {
            // If the load gives null, nothing is cached and the next call tries again.
            if (ArowPre == null)
            {
                ArowPre = Resources.Load("Arow") as GameObject;
            }

            return ArowPre;
        }

        public GameObject GetStonePre()
        {
            if (StonePre == null)
            {
                StonePre = Resources.Load("Stone") as GameObject;
            }

            return StonePre;
        }

        public void AnimaCompeteCallBack(FunParms data)
        {
            // Outside battle, once the server time has passed the march start, the march object is
            // destroyed and no attack animation is started.
            if (!data.data.bBattle && marchmager.GetCurServerTime() > data.data.CurData.StartTime)
            {
                Object.Destroy(data.data.CurData.MarchObj);
                return;
            }

            int nCurFillDir = data.data.nCurDir;
            int nCurNormalDir = data.data.CurData.nDir;

            if (data.animatype == AnimaType.BowMarch)
            {
                data.anima.Play(MathScr.AtkAnimaArray[data.data.nCurDir], 0);

                data.data.StartAorwAnim(data.anima.transform.localPosition, Vector3.zero, 0.5f, "OnArowObjAnimaComplete");
            }
            else if (data.animatype == AnimaType.MangoneMarch)
            {
                data.anima.Play(MathScr.AtkAnimaArray[data.data.nCurDir], 0);

                data.data.StartMangoneAnima(data.anima.transform.localPosition, Vector3.zero, 0.8f);
            }
            else if (data.animatype == AnimaType.CavalryMarch)
            {
                MarchObjCtr marchCtr = data.anima.transform.GetComponent<MarchObjCtr>();
                marchCtr.HideAnima(AnimaType.AllDefult);
                // Cavalry takes its direction from the callback data and folds values above 5 down
                // by 5. For example, 7 gives animation index 2 but still counts as flipped, since
                // 7 ≥ 5. A value of exactly 5 is not folded.
                nCurNormalDir = data.nDir;
                nCurFillDir = data.nDir;
                nCurFillDir = nCurFillDir > 5 ? nCurFillDir - 5 : nCurFillDir;
                data.anima.Play(MathScr.AtkAnimaArray[nCurFillDir], 0);
                marchCtr.StartAnima(1, nCurFillDir, marchmager.GetKnife());
            }

            // The animator is recorded in `AtkList` with the folded direction and attack type;
            // playback speed is reset to 1 first.
            SoilderData NewData = new SoilderData();
            data.anima.speed = 1;
            NewData.anima = data.anima;
            NewData.nDir = (AnimaDir)nCurFillDir;

            NewData.type = data.animatype;

            data.data.AtkList.Add(NewData);

            Vector3 v = Vector3.zero;

            int nOriginDir = data.data.CurData.nDir;

            // Directions 5 and above are shown mirrored by a 180° turn about Y.
            if (nCurNormalDir >= 5)
            {
                v.y = 180f;
            }
            data.anima.transform.localEulerAngles = v;
        }

        /// <summary>
        /// A repeated id returns at once, so no second effect or coroutine starts.
        /// </summary>
        public void AddWar(WarMarchData March, Vector3 Dest)
        {
            if (WarList.ContainsKey(March.nMarchbindid))
            {
                return;
            }

            // The entry goes in first: the coroutine runs until its first yield before returning,
            // and with no bomb animators it ends the war (EndWar) before any yield.
            WarList.Add(March.nMarchbindid, March);

            StartCoroutine(StartAtkAnima(March, Dest));
        }

        //定时播放爆炸动画
        public IEnumerator StartAtkAnima(WarMarchData data, Vector3 Dest)
        {
            if (AtkPre == null)
            {
                AtkPre = Resources.Load("xingjun_attack") as GameObject;
            }

            var obj = GameObject.Instantiate(AtkPre);
            obj.transform.SetParent(data.MarchObj.transform.parent);

            // The effect sits 90 units above the destination, so a destination of (10,20,0)
            // becomes (10,110,0).
            Dest.y = Dest.y + 90;
            obj.transform.localPosition = Dest;
            obj.SetActive(true);
            GameObject.Destroy(data.MarchObj);

            Util.CallMethod("audio", "playsound", "Recording");

            // Bomb animators are the `Animator` components under the "Bomb" child of the spawned
            // effect.
            var BombTrans = Util.Get<Transform>(obj.transform, "Bomb");

            var ChildList = BombTrans.GetComponentsInChildren<Animator>();

            List<int> ActList = new List<int>();

            for (int i = 0; i < 10; i++)
            {
                // Integer `Random.Range` excludes its upper bound, so each round asks for 1 to 4
                // distinct animators.
                int nCount = Random.Range(1, 5);

                int nTime = 0;

                ActList.Clear();
                // The 50-try cap stops the loop when there are fewer animators than the requested
                // count; with none at all it does not run.
                while (nTime < 50 && ActList.Count < nCount && ChildList.Length > 0)
                {
                    nTime++;

                    int nRadomIndex = Random.Range(0, ChildList.Length);

                    nRadomIndex = nRadomIndex >= ChildList.Length ? ChildList.Length - 1 : nRadomIndex;

                    if (!ActList.Contains(nRadomIndex))
                    {
                        ActList.Add(nRadomIndex);
                    }
                }

                //播放动画
                for (int j = 0; j < ActList.Count; j++)
                {
                    // Each bomb is followed by a random 0.1–1 s pause, so the sequence lasts up to
                    // ten rounds of up to four pauses. With no animators, nothing yields.
                    ChildList[ActList[j]].Play(BombHash, 0);
                    yield return new WaitForSeconds(Random.Range(0.1f, 1f));
                }
            }

            // Cleanup order: the effect is destroyed, then the entry removed, then the sound
            // cleared, then march data refreshed.
            Destroy(obj);

            EndWar(data.nMarchbindid);

            Util.CallMethod("audio", "clearsound", "Recording");

            marchmager.RefreshMarchData();
        }

        /// <summary>
        /// Lets callers without a `MonoBehaviour` run a coroutine on this component.
        /// </summary>
        public void CreateCoroutine(IEnumerator act)
        {
            StartCoroutine(act);
        }

        /// <summary>
        /// 箭矢击中特效
        /// </summary>
        public void OnArowObjAnimaComplete(GameObject obj)
        {
            // Needs "Arow" and "Hit" children. After 0.3 s the whole object is hidden; the null
            // check covers an object destroyed in the meantime.
            obj.transform.FindChild("Arow").gameObject.SetActive(false);

            obj.transform.FindChild("Hit").gameObject.SetActive(true);

            TimerManager.Add(0.3f, (p) =>
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }, null);
        }

        /// <summary>
        /// 箭矢击中特效
        /// </summary>
        public void OnArowObjFromTownAnimaComplete(GameObject obj)
        {
            // The town variant hides the object at once, with no hit effect.
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        public void OnStoneObjAnimaComplete(GameObject obj)
        {
            // Same as the arrow case, but with a "Stone" child and a 0.7 s delay before hiding.
            obj.transform.FindChild("Stone").gameObject.SetActive(false);

            obj.transform.FindChild("Hit").gameObject.SetActive(true);

            TimerManager.Add(0.7f, (p) =>
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }, null);
        }

        public override void Reset()
        {
            // Cached prefabs are dropped so the getters reload them. `WarList` is replaced without
            // destroying its objects, unlike `ResetWarMarch`, and `BombHash` is kept.
            vPosArray = null;
            nCount = 0;
            ArowPre = null;
            StonePre = null;
            WarList = new Dictionary<int, WarMarchData>();
            AtkPre = null;
        }
    }
}
