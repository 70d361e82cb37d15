/*
 * Shows marches on the map as lines between source and destination cells, with animated march
 * objects moving along them. SetHash stores a Hashtable of per-march Hashtables, and
 * RefreshMarchData rebuilds the shown line list from it. Before instantiating a new line from the
 * WarLine prefab, it reuses a line left over from the previous refresh if that line has the same
 * endpoints. Each WarLineData pairs one source/destination pair with a LineAnima that holds that
 * pair's marches, and AddMarch lets an existing WarMarchData join such a line. Update polls every
 * line for finished marches, drops empty lines, and rebuilds everything once the map content has
 * moved far enough. WarMarchData holds one march's endpoints, timing, speed, formation offsets and
 * animations.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Slate;
using UnityEngine.UI;

namespace LuaFramework
{
    /// <summary>
    /// Holds a map object's grid coordinates, array and map positions, picture name, world position
    /// and size, plus the scene objects that show it.
    /// </summary>
    public class SceneObjData
    {
        public int nX;
        public int nY;
        public int nArrayPos;
        public string strPicName;
        public int nMapX;
        public int nMapY;
        public int nMapPos;
        public GameObject PicObj   =  null;
        public Image UiPic = null;
        public Vector3 vPos;
        public float fW;
        public float fH;
        public SceneObjData()
        { 
        }

        /// <summary>
        /// Copies every value field but leaves PicObj and UiPic alone, so the receiver keeps its
        /// own scene objects.
        /// </summary>
        public void CopyData(SceneObjData data)
        {
            nArrayPos =  data.nArrayPos;
            nX =  data.nX;
            nY =  data.nY;
            strPicName = data.strPicName;
            nMapX = data.nMapX;
            nMapY = data.nMapY;
            nMapPos = data.nMapPos;
            vPos = data.vPos;
            fW = data.fW;
            fH = data.fH;
        }
    }

    /// <summary>
    /// Pairs an alliance id with a colour and a list of integer indices.
    /// </summary>
    public class AllianceLand
    {
        public int nAllianceID;
        public Color col;
        public List<int> IndexList = new List<int>();
    }
    /// <summary>
    /// Pairs a name and a position with the TextMesh that displays it.
    /// </summary>
    public class LandNameData
    {
        public string strName = string.Empty;
        public Vector3 vPos = Vector3.zero;
        public TextMesh text;
    }

     
	/// <summary>
	/// Manager component that keeps the shown march lines in step with the march records and the
	/// visible part of the map; Warmager, gamemager, marchmager, mapManager and imagemager are
	/// inherited from Base.
	/// </summary>
	public class MarchManager: Base {
        /// <summary>
        /// Set by SetHash; each value is a Hashtable for one march, read by key (src_x, dst_y,
        /// prog_start, march_id and so on) in RefreshMarchData.
        /// </summary>
        private Hashtable MarchHash;
        private Hashtable Delayhash;
        private GameObject LinePre;
        private GameObject MarchPre;
        private RuntimeAnimatorController[] MainDefendAnimaCtr;
        /// <summary>
        /// Lines currently shown, at most one per source/destination pair as found by GetWarLine.
        /// </summary>
        private List<WarLineData> LineList = new List<WarLineData>();
        /// <summary>
        /// Lines from the previous refresh, held so GetFreeWarLine can reuse them; whatever is
        /// still here at the end of a refresh is destroyed.
        /// </summary>
        private List<WarLineData> LineBackUpList = new List<WarLineData>();
        private Transform MarchParent;
        /// <summary>
        /// Content position at the last refresh; Update compares the current position against it.
        /// </summary>
        private Vector3 vLastCamerPos;
        private Transform vCameraTrans;
        private Vector3 vMapPos = Vector3.zero;
        private GameObject KnifePre;
        private GameObject SmokePre;
        public bool bTest = false;
        /// <summary>
        /// When false, Update skips all polling and the move-triggered refresh.
        /// </summary>
        private bool bRefreshLine = true;
        /// <summary>
        /// Counter used to name each instantiated line object, giving names "0", "1", "2" and so
        /// on.
        /// </summary>
        private int nlinecount=0;
        private int nrefreshcount = 0;
        /// <summary>
        /// Cache of animator controllers keyed by AnimaType, filled lazily by GetAnimaCtr.
        /// </summary>
        private Dictionary<AnimaType, RuntimeAnimatorController> AnimaCtrList =
             new Dictionary<AnimaType, RuntimeAnimatorController>();
        /// <summary>
        /// Loads the knife and smoke prefabs and finds the march parent, the March template object
        /// and the scrolling content under GUIRoot; the content's start position becomes the
        /// reference for Update's move check.
        /// </summary>
        void Awake()
        {
            KnifePre = Resources.Load("Knife") as GameObject;
            SmokePre = Resources.Load("Smoke_march") as GameObject;
           
            GameObject Uiroot =  GameObject.Find("GUIRoot");
            MarchParent = Util.Get<Transform>(Uiroot, "Canvas3/ScrollView/Viewport/Content/Map/MarchParent");
            this.MarchPre = Util.Get<Transform>(Uiroot, "Canvas3/ScrollView/Viewport/Content/Map/Build/March").gameObject;
            this.vCameraTrans = Util.Get<Transform>(Uiroot, "Canvas3/ScrollView/Viewport/Content");

            this.vMapPos = Vector3.zero;
            vLastCamerPos = vCameraTrans.position;
        }
        public WarManager GetWarMager()
        {
            return Warmager;
        }
        public MapManager GetMapManger()
        {
            return mapManager; 
        }
        public ImageManger GetImageMager()
        {
            return imagemager;
        }
        public GameObject GetKnife()
        {
            return KnifePre;
        }
        public GameObject GetSmoke()
        {
            return SmokePre;
        }
        
        /// <summary>
        /// Loads the controller from a resource named after the enum value the first time a type is
        /// asked for. The result is cached even when the load yields null, so a missing resource is
        /// not looked up again.
        /// </summary>
        public RuntimeAnimatorController GetAnimaCtr(AnimaType ntype)
        {
             if(this.AnimaCtrList.ContainsKey(ntype))
             {
                  return this.AnimaCtrList[ntype];
              }
             this.AnimaCtrList.Add(ntype, Resources.Load(ntype.ToString()) as RuntimeAnimatorController);
             return this.AnimaCtrList[ntype];
        }
         
         public Vector2[] GetCameraRect(float foffset = 1)
        {
            // The corners are moved out from the centre by foffset, e.g. 1.5 gives a rectangle
            // half as wide and high again.
            Vector2[] rect = mapManager.GetCameraRect();
            // rect[0] and rect[2] are treated as opposite corners. For example, with corners (0,0)
            // and (100,100) and foffset 1.5, the centre is (50,50) and (0,0) moves to (-25,-25); a
            // value of 1 leaves the corners unchanged.
            Vector2 centre = (rect[0] + rect[2]) / 2;
            for (int i = 0; i < rect.Length; i++)
                rect[i] = centre + (rect[i] - centre) * foffset;
            return rect;
        }

         public long GetCurServerTime()
        {
            return gamemager.GetCurServerTime();
        }

        public bool IsMe(long nID)
        {
            return gamemager.IsMe(nID);
        }

        public Hashtable GetMarchHash()
        {
            return MarchHash;
        }

        /// <summary>
        /// Replaces the march data and rebuilds the lines at once.
        /// </summary>
        public void SetHash(Hashtable hash)
        {
            MarchHash = hash;

            RefreshMarchData();
        }

        /// <summary>
        /// Linear search of the shown lines for the first one whose IsMe accepts the given source
        /// and destination cells; returns null when none does.
        /// </summary>
        private WarLineData GetWarLine(int nSx,int nSy,int nDx,int nDy)
        {
            for (int i = 0; i < LineList.Count; ++i)
            {
                if (LineList[i].IsMe(nSx, nSy, nDx, nDy))
                {
                    return LineList[i];
                }             
            }
            return null;
        }
        /// <summary>
        /// Prefers a backup line with the same endpoints and hands it back without setting its
        /// endpoints or line data, since the caller does that. Otherwise it instantiates the
        /// WarLine prefab, loading it once on first use, under gamemager.LineRoot.
        /// </summary>
        private WarLineData GetFreeWarLine(int nSx, int nSy, int nDx, int nDy)
        {
            WarLineData scr = null;

            for (int i = 0; i < LineBackUpList.Count; ++i)
            {
                if (LineBackUpList[i].IsMe(nSx, nSy, nDx, nDy))
                {
                    scr = LineBackUpList[i];
                   // Entries whose LineScr was cleared cannot be reused, so the search moves on to
                   // later entries.
                   if (scr == null || scr.LineScr == null)
                    {
                        continue;
                    }
                    // Removing the line from the backup list keeps it out of the destroy pass at
                    // the end of RefreshMarchData.
                    LineBackUpList.RemoveAt(i);
                    return scr;
                }
            }
            if (LinePre == null)
            {
                LinePre = Resources.Load("WarLine") as GameObject;
            }
            GameObject slineobj = GameObject.Instantiate<GameObject>(LinePre);
             slineobj.transform.SetParent(gamemager.LineRoot);
             // SetParent keeps world scale by default, so local scale is set back to one under the
             // new parent.
             slineobj.transform.localScale = Vector3.one;
             slineobj.name = nlinecount.ToString();
             nlinecount++;

             scr = new WarLineData();
            scr.LineScr = slineobj.GetComponent<LineAnima>();

            return scr;
        }

        /// <summary>
        /// Adds an already built march to the line for its grid endpoints, creating the line with a
        /// colour type from GetLineType if none is shown. Both paths use marchmager's server time.
        /// </summary>
        public void AddMarch(WarMarchData data)
        {

            WarLineData scr = GetWarLine(data.nSrcX, data.nSrcY, data.nDestX, data.nDestY);
            if (scr != null)
            {
                scr.AddNewMarchiObj(data, this.marchmager.GetCurServerTime());
               return;
            }
            scr = GetFreeWarLine(data.nSrcX, data.nSrcY, data.nDestX, data.nDestY);
            scr.vSrcPos = data.vSrcPos;
            scr.vDestPos = data.vDestPos;
            scr.LineScr.SetLineData(scr.vSrcPos, scr.vDestPos, this, GetLineType(data.nOwnID, data.nAllianceID));
            scr.AddNewMarchiObj(data, this.marchmager.GetCurServerTime());
           
            LineList.Add(scr);
        }

        /// <summary>
        /// Looks only through the backup lines for a march with the given bind id. It returns that
        /// march and its line through scr, or null for both.
        /// </summary>
        private WarMarchData GetMarch(int nID , out WarLineData scr)
        {
            scr = null;
            WarMarchData data = null;
            for (int i = 0; i < LineBackUpList.Count; ++i)
            {
                data = LineBackUpList[i].LineScr.GetMarchDataByBindid(nID);
                if (data != null)
                {
                    scr = LineBackUpList[i];
                    break;
                }
            }
            return data;
        }
        /// <summary>
        /// Destroys the line objects in both lists and empties them. LineScr is set to null first,
        /// so any stale WarLineData still referenced elsewhere is skipped by GetFreeWarLine.
        /// </summary>
        public void ResetMarch()
        {
            for (int i = 0; i < LineBackUpList.Count; ++i)
            {
                Util.Log("Clear Back List" + this.LineBackUpList.Count);
                 LineBackUpList[i].LineScr.DestroyME();
                  LineBackUpList[i].LineScr = null;
             }
            LineBackUpList.Clear();

            for (int i = 0; i < LineList.Count; ++i)
            {
                LineList[i].LineScr.DestroyME();
                LineList[i].LineScr = null;
            }
            LineList.Clear();
        }

        /// <summary>
        /// True only when GetCrossPt reports exactly two crossings between the segment and the
        /// unscaled camera rectangle; zero, one or more crossings give false.
        /// </summary>
        private bool IsInView(Vector3 vSrc,Vector3 vDest)
        {
            Vector3[] crossPts = null;
            int nCrossCnt = MathScr.GetCrossPt(this.GetCameraRect(1), vSrc, vDest, out crossPts);
            switch (nCrossCnt)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    return true;
                default:
                    break;
            }
            return false;
        }

        private bool ProcessTwo(Vector3[] vCross, Vector3 vSrc, Vector3 vDest)
        {
            
            return true;
        }

        /// <summary>
        /// True if either endpoint lies in the camera rectangle enlarged by 1.5, with 1280 passed
        /// through to IsInRect.
        /// </summary>
        private bool ProcessOne(Vector3 vSrc, Vector3 vDest )
        {
            Vector3 vPt = Vector3.zero;
  
            if (MathScr.IsInRect(GetCameraRect(1.5f), vSrc, 1280))
            {
                return true;
            }
            if (MathScr.IsInRect(GetCameraRect(1.5f), vDest, 1280))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs both endpoints inside the enlarged rectangle, which is taken from marchmager
        /// rather than from this instance.
        /// </summary>
        private bool ProcessZero(Vector3 vSrc ,Vector3 vDest)
        {
            if (MathScr.IsInRect(marchmager.GetCameraRect(1.5f), vSrc, 1280)&&
                        MathScr.IsInRect(marchmager.GetCameraRect(1.5f), vDest , 1280 ))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// time is in milliseconds and is converted for WaitForSeconds. After the wait the lines
        /// are rebuilt and updateProgresses is called on panel_progressList through
        /// Util.CallMethod, so that list follows the new data.
        /// </summary>
        IEnumerator DelayRefreshMarchData( float time )
        {
            
            yield return new WaitForSeconds(time / 1000f);
            
            this.RefreshMarchData();
            Util.CallMethod("panel_progressList", "updateProgresses");
          }
        /// <summary>
        /// Rebuilds the shown lines from MarchHash in three phases: current lines are parked in the
        /// backup list, each drawable march is attached to a reused or new line, then unclaimed
        /// backup lines and lines left without marches are destroyed. Does nothing until SetHash
        /// has supplied data.
        /// </summary>
        public void RefreshMarchData()
        {
            if (MarchHash == null)
            {
                return;
            }
            // Destroys any lines still in the backup list, so that after this step the list holds
            // only the lines moved in next.
            for (int i = 0; i < LineBackUpList.Count; ++i)
            {
                Util.Log("Clear Back List" + LineBackUpList.Count);
                 LineBackUpList[i].LineScr.DestroyME();
                  LineBackUpList[i].LineScr = null;
            }
            LineBackUpList.Clear();

            // Each shown line has ResetFlag called on its LineAnima and moves to the backup list,
            // so GetFreeWarLine can pick it up again if its pair still has a march.
            for (int i = 0; i < LineList.Count; ++i)
            {
                LineList[i].LineScr.ResetFlag();
                LineBackUpList.Add(LineList[i]);
             }
            LineList.Clear();
             Util.Log("MarchList.count " + this.MarchHash.Count);

             Vector3[] crossPts = null;
            float fdelay = 0;
             foreach (DictionaryEntry de in MarchHash)
            {
                Hashtable hash = (Hashtable)de.Value;

                 int nsrcy = Convert.ToInt32(hash["src_y"]); 
                int nsrcx = Convert.ToInt32(hash["src_x"]);  
               int ntargety = Convert.ToInt32(hash["dst_y"]); 
                int ntargetx = Convert.ToInt32(hash["dst_x"]);
                            
                Vector3 srcVect = MathScr.CacluateVectorByBuild(nsrcx, nsrcy);
                Vector3 tarVect = MathScr.CacluateVectorByBuild(ntargetx, ntargety); 
                   // The segment is tested against the camera rectangle enlarged by 1.5; only
                   // marches with more than two reported crossings are skipped here.
                   int nCrossCnt = MathScr.GetCrossPt(this.GetCameraRect(1.5f), srcVect, tarVect, out crossPts);
                if (nCrossCnt > 2) { continue; }

                long starttime = Convert.ToInt64(hash["prog_start"]);
                long endtime = Convert.ToInt64(hash["prog_end"]);
                 int marchid = Convert.ToInt32(hash["march_id"]);
                long cutime = this.GetCurServerTime();
                 // Marches whose prog_end has passed are not drawn.
                 if (cutime > endtime)
                {
                    continue;
                }
                // A march that has not started yet sets a retry delay of its remaining wait plus
                // 500 ms, for example 3500 when it starts 3000 ms from now. Each such march
                // overwrites fdelay, so the last one met in enumeration order decides the wait.
                if (starttime > cutime)
                {
                    fdelay = starttime - cutime+ 500 ;

                    continue;
                }

                int type = Convert.ToInt32(hash["march_type"]);
                ushort occupy_type = Convert.ToUInt16(hash["occupy_type"]);
                long owner = Convert.ToInt64(hash["owner"]);
                short nIcon = Convert.ToInt16(hash["icon"]);



                Util.Log("Scr" + nsrcx + "," + nsrcy + "Dest" + ntargetx + "," + ntargety + "type" + type + "own" + owner + "   " + this.nrefreshcount++, true, false, "<color=#ff0000>");

                WarLineData scr = null;

                // For a Sales march that is not on a BuildKing target, and whose owner is the
                // local player, the march is skipped when Warmager already has a war record for
                // its bind id; a Sales march on a BuildKing target goes on to be drawn.
                if (type == (int)MarchType.Sales)
                {
                    if (occupy_type == (int)BuildType.BuildKing)
                    {

                    }
                    else if (this.gamemager.IsMe(owner))
                    {
                        int bindid = Convert.ToInt32(hash["march_bindid"]);
                        WarMarchData data = Warmager.GetWarData(bindid);
                        if (data != null)
                        { 
                            continue; 
                        }
                    }
                }
                Util.Log(" march! " + nsrcx + "_" + nsrcy + " To " + ntargetx + "_" + ntargety);
                // A pair already shown in this pass just gains another march object.
                scr = GetWarLine(nsrcx, nsrcy, ntargetx, ntargety);
                if (scr != null)
                {
                    scr.CreateNewMarchObj(hash, gamemager.GetCurServerTime(), MarchParent, MarchPre);
                }
                else
                {

                    // Otherwise a backup line is reused or a new one made. It gets both grid and
                    // world endpoints, and its colour type comes from the owner and the id inside
                    // the nested alliance Hashtable.
                    scr = GetFreeWarLine(nsrcx, nsrcy, ntargetx, ntargety);
                    int nAllianceID = Convert.ToInt32(((Hashtable)hash["alliance"])["id"]);
                    scr.nSrcX = nsrcx;
                    scr.nSrcY = nsrcy;
                    scr.nDestX = ntargetx;
                    scr.nDestY = ntargety;
                    scr.vSrcPos = srcVect;
                    scr.vDestPos = tarVect;
                   
                    scr.LineScr.SetLineData(scr.vSrcPos, scr.vDestPos, this, GetLineType(owner, nAllianceID));
                    scr.CreateNewMarchObj(hash, gamemager.GetCurServerTime(), MarchParent, MarchPre);
                    LineList.Add(scr);
                }

            }
            // Backup lines not claimed by any march in this pass are destroyed.
            for (int i = 0; i < LineBackUpList.Count; ++i)
            {
                 LineBackUpList[i].LineScr.DestroyME();
                LineBackUpList[i].LineScr = null;
            }
               LineBackUpList.Clear();

             // CheckMarch runs on each line; a line whose CheckIsNull then reports true is
             // destroyed and removed, and i-- keeps the next entry from being skipped.
             for (int i = 0; i < LineList.Count; ++i)
            {
                LineList[i].LineScr.CheckMarch();
                if (LineList[i].LineScr.CheckIsNull())
                {
                     LineList[i].LineScr.DestroyME();
                    LineList[i].LineScr = null;
                    LineList.RemoveAt(i--);
                }
            }
             // Only schedules a delayed refresh when at least one march was still waiting to
             // start.
             if(fdelay > 0)
                {

                    StartCoroutine(DelayRefreshMarchData(fdelay));
                }
        }
         /// <summary>
         /// Returns 0 for the local player's march, 1 for an alliance member's and 2 for any other.
         /// The ownership test runs first, so an own march is 0 even inside an alliance.
         /// </summary>
         private int GetLineType(long nOwnID , int nAllianceID)
        {
            if (this.gamemager.IsMe(nOwnID) )
            {
                return 0;
            }
            if (this.gamemager.IsAllianceMember(nAllianceID))
            {
                return 1;
            }
            return 2;
        }


        /// <summary>
        /// Shows or hides LineRoot and turns Update's polling on or off to match. Hiding also calls
        /// HideMe on each shown line, while the lines stay in the list.
        /// </summary>
        public void SetLineRootAct(bool bValue)
        {
            this.bRefreshLine = bValue;
            gamemager.LineRoot.gameObject.SetActive(bValue);

            if (!bValue)
            {
                for (int i = 0; i < LineList.Count; ++i)
                {
                    LineList[i].LineScr.HideMe();
                }
            }
        }

        public void RefreshLine()
        {
        }
        
        /// <summary>
        /// Lets code without its own component start a coroutine on this one.
        /// </summary>
        public void CreateCoroutine(IEnumerator act )
        {
            StartCoroutine(act);
        }

        /// <summary>
        /// Hides the march object referenced by the callback data.
        /// </summary>
        private void BackAnimaCompeteCallBack(FunParms fundata)
        {
             fundata.Marchdata.MarchObj.SetActive(false);
         }
          /// <summary>
          /// Runs only while line refresh is on and at least one line is shown, so the
          /// move-triggered refresh below is also skipped when no line exists.
          /// </summary>
          void Update()
        {
            if (!bRefreshLine)
            {
                return;
            }
            if (LineList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < LineList.Count; ++i)
            {
                // IsMoveEnd is called for its effect on the line; the count is checked again
                // afterwards in case the list shrank during the call.
                this.LineList[i].LineScr.IsMoveEnd();
                if (i >= this.LineList.Count)
                {
                    break;
                }
             if(LineList[i].LineScr.CheckIsNull())
                {
                    LineList[i].LineScr.DestroyME();
                    // i-- keeps the entry that moves into this index from being skipped.
                    LineList.RemoveAt(i--);
                }
            }
            // A refresh happens once the content has moved more than 360 on x or 640 on y since
            // the last one. A 400 move on x triggers it, and the reference position is then
            // updated.
            if (Mathf.Abs(vLastCamerPos.x - vCameraTrans.position.x) > 360f ||
                Mathf.Abs(vLastCamerPos.y - vCameraTrans.position.y) > 640f)
            {

                this.RefreshMarchData();
                vLastCamerPos = vCameraTrans.position;
            }
 
        }
        /// <summary>
        /// Drops references and replaces the lists and the controller cache with empty ones. Unlike
        /// ResetMarch it calls DestroyME on no line, and it leaves the line and refresh counters
        /// unchanged.
        /// </summary>
        public override void Reset()
        {
            MarchHash = null;
            Delayhash = null;
            LinePre = null;
            MarchPre = null;
             AnimaCtrList = new Dictionary<AnimaType, RuntimeAnimatorController>();
             LineList = new List<WarLineData>();
            LineBackUpList = new List<WarLineData>();
            MarchParent = null;
            vLastCamerPos = Vector3.zero;
            vCameraTrans = null;
            vMapPos = Vector3.zero;
            bTest = false;
            KnifePre = null;
            SmokePre = null;
            bRefreshLine = true;
            
        }

        public void SetBuildHurtEffect(BuildData data )
        {
            // Runs the flash effect as a coroutine on this component.
            StartCoroutine(DelaySetBuildHurtEffect(data));
        }

        /// <summary>
        /// After 2 seconds the building picture gets a new material using the Sprites/FlashColor
        /// shader; 2 seconds later the material is removed and destroyed. Each call makes its own
        /// material, so overlapping effects do not share one.
        /// </summary>
        public IEnumerator DelaySetBuildHurtEffect( BuildData data )
            {
            
            yield return new WaitForSeconds(2.0f);
            Material flash = null;
            if (data != null && data.BuildPic != null)
            {
                flash = new Material(Shader.Find("Sprites/FlashColor"));
                data.BuildPic.material = flash;
            }
                yield return new WaitForSeconds(2.0f);
               if (data != null && data.BuildPic != null)
                {
                    data.BuildPic.material = null;
                }
            Destroy(flash);
         }
           
                    

    }


     /// <summary>
     /// One march's state: source and destination cells and world positions, a direction index,
     /// ids, owner and alliance, start and end times in milliseconds, speed, march and occupy
     /// types, its scene object, and the formation data built by ReSetPos.
     /// </summary>
     public class WarMarchData  {
        public int nSrcX;
        public int nSrcY;
        public int nDestX;
        public int nDestY;
        public Vector3 vSrcPos;
        public Vector3 vDestPos;
        /// <summary>
        /// Direction index; values of 5 and above are drawn as direction minus 5, mirrored by a 180
        /// degree turn about y.
        /// </summary>
        public byte nDir;
        public int nMarchID;
        public int nMarchbindid;
        public long nOwnID;
        public int nAllianceID;

        public long StartTime;
        public long EndTime;
        public float fSpeed;
        public int nMarchType;
        public ushort nOccupyType;
        public short nIcon;
        public GameObject MarchObj;
        public bool bFlag = true;
        public bool bStartDestory;
        public Animator ShipAnimator;
        /// <summary>
        /// Filled by ReSetPos; the first entry chooses the march picture in PlayAnima.
        /// </summary>
        public List<AnimaType> ActTypeList = new List<AnimaType>();

        public List<Animator> anima = new List<Animator>();
        /// <summary>
        /// Formation rows of local offsets built by SetPos, one array per row.
        /// </summary>
        public List<Vector3[]> PosList = new List<Vector3[]>();
        /// <summary>
        /// Per-soldier callback data built by BackToHomeAnima and consumed by ResetAnimaPos.
        /// </summary>
        private List<FunParms> FunList = new List<FunParms>();

        public WarMarchData()
        {
             

        }

        /// <summary>
        /// Swaps source and destination (grid and positions) using add and subtract, so the
        /// march heads back.
        /// </summary>
        public void SetBackPos()
        {
            // For example, src 3 and dest 7 become 10, then dest = 10 - 7 = 3, then src = 10 - 3 =
            // 7.
            nSrcX = nSrcX + nDestX;
            nDestX = nSrcX - nDestX;
            nSrcX = nSrcX - nDestX;

            nSrcY = nSrcY + nDestY;
            nDestY = nSrcY - nDestY;
            nSrcY = nSrcY - nDestY;

            Vector3 temppos = this.vDestPos;
            vDestPos = vSrcPos;
            vSrcPos = temppos;

        }
        public void AddAnima(Animator cur)
        {
            anima.Add(cur);
        }
        /// <summary>
        /// Builds up to three rows of offsets, one per entry in rowSizes, each holding that many
        /// slots. Slot 0 is the row centre, and the other slots alternate on either side along pos1
        /// at 25 units per step, e.g. a count of 5 gives 0, +25, -25, +50, -50. The second row is
        /// moved 50 along pos2 and the third 100, and the third row uses twice the spacing.
        /// </summary>
        private void SetPos(int nDir, params int[] rowSizes)
        {

            Vector3 pos1 = Vector3.zero;
            Vector3 pos2 = Vector3.zero;
            MathScr.GetChildDir(nDir, out pos1, out pos2);
            PosList.Clear();
            Vector3[] row = null;
            int ncreasecount = 1;
            if (rowSizes.Length > 0)
            {
                // Each requested row size must be at least 1, since slot 0 is always written.
                row = new Vector3[rowSizes[0]];
                 row[0] = Vector3.zero;
                
                for (int i = 1; i < rowSizes[0]; i=i+2)
                {
                    row[i] = row[0] + pos1.normalized * 25.0f * ncreasecount;
                    // The check stops before writing row[i + 1] when i is the last index, so a
                    // count of 2 gives only 0 and +25, and a count of 4 gives 0, +25, -25, +50.
                    if (i > rowSizes[0] - 2)
                    {
                        break;
                    }
                     row[i + 1] = row[0] - pos1.normalized * 25.0f * ncreasecount;
                    ncreasecount++;
                }
                 PosList.Add(row);
            }
            if (rowSizes.Length > 1)
            {
                row = new Vector3[rowSizes[1]];
                // pos1 is normalised for the side steps, while pos2 is scaled as returned by
                // GetChildDir.
                row[0] = Vector3.zero + pos2 * 50;
                ncreasecount = 1;
                for (int i = 1; i < rowSizes[1]; i=i+2)
                {
                    row[i] = row[0] + pos1.normalized * 25.0f * ncreasecount;
                    if (i > rowSizes[1] - 2)
                    {
                        break;
                    }
                    
                    row[i + 1] = row[0] - pos1.normalized * 25.0f * ncreasecount;
                    ncreasecount++;
                }
                PosList.Add(row);
            }
            if (rowSizes.Length > 2)
            {
                row = new Vector3[rowSizes[2]];
                row[0] = Vector3.zero + pos2 * 100;
                ncreasecount = 1;
                for (int i = 1; i < rowSizes[2]; i=i+2)
                {
                    row[i] = row[0] + pos1.normalized * 25.0f * ncreasecount* 2.0f;
                    if (i > rowSizes[2] - 2)
                    {
                        break;
                    }
                  
                    row[i + 1] = row[0] - pos1.normalized * 25.0f * ncreasecount* 2.0f;
                    ncreasecount++;
                }
                PosList.Add(row);
            }
        }
        /// <summary>
        /// Stops iTween on the object and its children, hides it and destroys it, then clears the
        /// references. A second call finds MarchObj null and only clears the references again.
        /// </summary>
        public void DestroyMe()
        {
            if (MarchObj != null)
            {
                iTween.Stop(MarchObj, true);
                MarchObj.SetActive(false);   
             GameObject.Destroy(MarchObj);
            }
            MarchObj = null;
            ShipAnimator = null;
        }
        /// <summary>
        /// Sets the Destory flag on the Ship child's animator, waits delay seconds, then destroys
        /// the march object.
        /// </summary>
        IEnumerator PlayDestoryAnim(float delay)
        {
            GameObject shipobj = Util.Get<Transform>(this.MarchObj.transform, "Ship").gameObject;
            Animator anima = shipobj.GetComponent<Animator>();
            anima.SetBool("Destory", true);
            yield return new WaitForSeconds(delay);
            DestroyMe();
         }
        /// <summary>
        /// Requires MarchObj to be set, since it is used without a check.
        /// </summary>
        public void HideMe()
        {
            iTween.Stop(MarchObj, true);
            MarchObj.SetActive(false);
        }

        /// <summary>
        /// Places the march where it should be now: with fSpeed 50 and 4000 ms elapsed since
        /// StartTime, it sits 200 units from vSrc toward vDest. It then tweens linearly to vDest at
        /// the same speed, with z fixed at -11 on both ends, and updates direction, pictures and
        /// animation.
        /// </summary>
        public void RefreshMarch(Vector3 vSrc, Vector3 vDest, long curtime, float fAngle, MarchManager marchmager, short nIcon)
        {
            Vector3 vDir = vDest - vSrc;
            Vector3 vCur = vSrc + ( vDir.normalized * fSpeed * (curtime - StartTime) / 1000);
            vCur.z = -11.0f;
            MarchObj.transform.localPosition = vCur;
            
            vDest.z = -11.0f;
            iTween.MoveTo(MarchObj, iTween.Hash("position", vDest, "islocal", true, "speed", fSpeed, "easetype", iTween.EaseType.linear));
            PlayAnima(fAngle, marchmager, nIcon);
        }
        /// <summary>
        /// Turns the march around on the spot. It records the soldiers' world positions, moves the
        /// march object to vSrcPos, recomputes direction and formation, sends each soldier to a
        /// slot chosen by type, restarts the clock and adds the march to the line for its current
        /// endpoints.
        /// </summary>
        public void BackToHomeAnima(MarchManager marchmager, List<SoilderData> AtkList, Vector3 vOrignalPos)
        {
            List<Vector3> vSoldierPos = new List<Vector3>();
            for (int i = 0; i < AtkList.Count; i++)
            {
                vSoldierPos.Add(AtkList[i].anima.transform.position);
            }
            this.MarchObj.transform.localPosition = this.vSrcPos;
            this.nDir = (byte)MathScr.GetDir(this.vSrcPos, this.vDestPos);
            this.ReSetPos();

            int ndir = this.nDir;
            Vector3 vLoc = Vector3.zero;
            // Directions of 5 and above use a mirrored rotation and the matching lower index.
            if (this.nDir >= 5)
            {
                vLoc.y = 180;
                ndir = this.nDir - 5;
            }

            this.anima.Clear();
            this.FunList.Clear();
            this.MarchObj.transform.localEulerAngles = Vector3.zero;
            int preidx = 0;
            int preidc = 0;
            int preidm = 0;
            Vector3 vLocSol = Vector3.zero;
            // Slots are taken in order within a row: cavalry uses row 0, bows row 1 and mangones
            // row 2, so PosList must have enough rows and slots for the soldiers of each type.
            for (int i = 0; i < AtkList.Count; i++)
            {
                // Each soldier is put back at the world position recorded before MarchObj was
                // moved.
                AtkList[i].anima.transform.position = vSoldierPos[i];

                AtkList[i].anima.transform.localEulerAngles = vLoc;
                Vector3 dir = Vector3.zero;
                FunParms fundata = new FunParms();
           
                switch (AtkList[i].type)
                {
                    case AnimaType.CavalryMarch:
                        fundata.vPos = PosList[0][preidx++];
                     break;
                    case AnimaType.BowMarch:
                        fundata.vPos = PosList[1][preidc++];
                        break;
                    case AnimaType.MangoneMarch:
                        fundata.vPos = PosList[2][preidm++];
                        break;
                }
                fundata.animatype = AnimaType.BowMarch;
                fundata.anima = AtkList[i].anima;
                // Direction from the soldier's local position toward the formation origin (vLocSol
                // stays zero).
                int nodir = MathScr.GetDir(fundata.anima.transform.localPosition, vLocSol);

                // Directions 5 and above are turned into a mirrored direction and played with the
                // matching run animation.
                int ncurdir = nodir >= 5 ? nodir - 5 : nodir;
                if (nodir >= 5)
                {
                    fundata.anima.transform.localEulerAngles = new Vector3(0, 180, 0);
                    nodir = nodir - 5;
                }
                else
                {
                    fundata.anima.transform.localEulerAngles = Vector3.zero;

                }
                fundata.Marchdata = this;
                // The run animation faces toward the formation origin; ResetAnimaPos later
                // replaces it with the march direction.
                fundata.anima.Play(MathScr.RunAnimaArray[nodir], 0);

                FunList.Add(fundata);
                iTween.Stop(AtkList[i].anima.gameObject);
            }

          
            TimerManager timemanger = AppFacade.Instance.GetManager<TimerManager>(ManagerName.Timer);
           // Snaps every soldier to its slot, faces it along the march and registers it in the
           // anima list that was cleared above.
           this.ResetAnimaPos(FunList);

           // The clock restarts here, so elapsed time is counted from the turn back.
           this.StartTime = marchmager.GetCurServerTime();

            Vector3 dir1 = vSrcPos - vDestPos;

            // Joins the line for the current endpoints, or creates it.
            marchmager.AddMarch(this);
        }

        /// <summary>
        /// Stops each soldier's tween, places it at its slot, faces it along the march's nDir using
        /// the same mirror rule, plays the run animation, adds it to the march's animators and
        /// activates it.
        /// </summary>
        private void ResetAnimaPos(List<FunParms> datalist)
        {
            for (int i = 0; i < datalist.Count; ++i)
            {
              
                FunParms fundata = datalist[i];
                iTween.Stop(fundata.anima.gameObject);
                fundata.anima.transform.localPosition = fundata.vPos;

                int ndir = fundata.Marchdata.nDir;
                int ncurdir = ndir;
                Vector3 vLoc = Vector3.zero;
                if (ndir >= 5)
                {
                    vLoc.y = 180;
                    ncurdir = ndir - 5;
                }
                fundata.anima.transform.localEulerAngles = vLoc;

                fundata.anima.Play(MathScr.RunAnimaArray[ncurdir], 0);
                fundata.Marchdata.AddAnima(fundata.anima);


                fundata.anima.gameObject.SetActive(true);

            }
        }
        /// <summary>
        /// Returns 1 for a Scout march and for a King or Sales march whose target is neither
        /// BuildMine nor BuildKing; every other case gives 0. PlayAnima uses the result to choose
        /// between March1AnimaArray and March0AnimaArray.
        /// </summary>
        private int GetBattleshipType()
        {
            if (nMarchType == (int)MarchType.King || nMarchType == (int)MarchType.Sales)
            {
              if( nOccupyType != (int)BuildType.BuildMine  &&
                  nOccupyType != (int)BuildType.BuildKing)
                {
                    return 1;
                }
            }
            if (nMarchType == (int)MarchType.Scout)
            {

                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Rebuilds the formation and animation types from the march type. Most types get one slot;
        /// the attack types get two rows of two slots and two cavalry entries.
        /// </summary>
        private void ReSetPos()
        {
            ActTypeList.Clear();
            switch (nMarchType)
            {
                case (int)MarchType.King:
                case (int)MarchType.Sales:
                case (int)MarchType.Scout:
                    // A break inside these if blocks leaves the whole switch, so the first
                    // matching occupy type wins and the battle case is only reached when neither
                    // matches.
                    if (nMarchType == (int)MarchType.King || nMarchType == (int)MarchType.Sales)
                    {
                        if (nOccupyType == (int)BuildType.BuildMine)
                        {
                            SetPos(nDir, new int[] { 1 });
                            ActTypeList.Add(AnimaType.CoachMarch);
                            break;
                        }
                    }
                    if (nMarchType == (int)MarchType.King || nMarchType == (int)MarchType.Sales)
                    {
                        if (nOccupyType == (int)BuildType.BuildKing)
                        {
                            SetPos(nDir, new int[] { 1 });
                            ActTypeList.Add(AnimaType.KingMarch);
                            break;
                        }
                    }
                    SetPos(nDir, new int[] { 1 });
                    ActTypeList.Add(AnimaType.BattleMarch);
                    break;
                case (int)MarchType.Attack:
                case (int)MarchType.CancelAttack:
                case (int)MarchType.MainAttack:
                    SetPos(nDir, new int[] { 2, 2 });
                    ActTypeList.Add(AnimaType.CavalryMarch);
                    ActTypeList.Add(AnimaType.CavalryMarch);
                    break;
                case (int)MarchType.United_Gather:
                case (int)MarchType.Reinforce:
                    SetPos(nDir, new int[] { 1 });
                    ActTypeList.Add(AnimaType.CavalryMarch);
                    break;
                case (int)MarchType.Reclaim:
                case (int)MarchType.Rob:
                    SetPos(nDir, new int[] { 1 });
                    ActTypeList.Add(AnimaType.CoachMarch);
                    break;
                case (int)MarchType.King_Attack:
                    SetPos(nDir, new int[] { 1 });
                    ActTypeList.Add(AnimaType.KingMarch);
                 break;
                default:
                    SetPos(nDir, new int[] { 1 });
                    ActTypeList.Add(AnimaType.CavalryMarch);
                    break;
            }
        }

        /// <summary>
        /// Sets the direction from the line angle, rebuilds the formation, loads the march picture
        /// and hero head, then rotates and animates the ship.
        /// </summary>
        public void PlayAnima(float fLineAngle, MarchManager marchmager, short nIcon)
        {

            nDir = (byte)MathScr.SetDir(fLineAngle);

            int ncurdir = nDir >= 5 ? nDir - 5 : nDir;
            // Leftover of the angle after removing a multiple of 45 degrees, used as the ship's
            // tilt; for an angle of 30, 210 / 22.5 gives 9, (9 + 1) / 2 % 8 = 5, and 210 - 225 =
            // -15.
            float fangle = fLineAngle + 180 - (((int)((fLineAngle + 180.0f) / 22.5f) + 1) / 2 % 8) * 45;

            ReSetPos();

            GameObject img_warline = MarchObj.transform.FindChild("March").gameObject;

            Image img = img_warline.transform.GetComponent<Image>();
            // The first picture is kept when ActTypeList is empty or its first type has no case
            // below.
            string strpicname = "img_holder_01";
            AnimaType tmpAtype = AnimaType.None;
            if (ActTypeList.Count > 0)
            {
                tmpAtype = ActTypeList[0];
            }
            switch (tmpAtype )
            {
                case AnimaType.BattleMarch:
                    strpicname = "img_holder_01";
                    break;
                case AnimaType.KingMarch:
                    strpicname = "img_holder_02";
                    break;
                case AnimaType.CavalryMarch:
                    strpicname = "img_holder_03";
                    break;
                case AnimaType.CoachMarch:
                    strpicname = "img_holder_04";
                    break;
                default:
                    break;

            }

            // The march picture is activated only once its load callback runs.
            marchmager.GetImageMager().LoadImage2("warline", strpicname, img, (obj) =>
             {
                     img.gameObject.SetActive(true);

             });
            GameObject head = Util.Get<Transform>(img_warline.transform, "Mask/Head").gameObject;
                Image headImg = head.transform.GetComponent<Image>();
            int nshiptype = GetBattleshipType();
            GameObject shipobj = Util.Get<Transform>(this.MarchObj.transform, "Ship").gameObject;
            Image shipImg = shipobj.transform.GetComponent<Image>();

            // The ship's rotation, its animation and the activation of the whole march object
            // happen inside the head icon callback, so the march appears only when that callback
            // runs.
            marchmager.GetImageMager().LoadImage2("heroicon", "head_" + nIcon.ToString(), headImg, (obj) =>
            {
                Vector3 vloc = Vector3.zero;
                vloc.z = fangle;
                // Mirrored directions turn 180 degrees about y and negate the tilt, so the tilt
                // keeps its look after the flip.
                if (nDir >= 5)
                {
                    vloc.y = 180;
                    vloc.z = -fangle;
                    ncurdir = nDir - 5;

                }
                shipobj.transform.localEulerAngles = vloc;

                Animator anima = shipobj.GetComponent<Animator>();
                anima.Play(nshiptype == 0 ? MathScr.March0AnimaArray[ncurdir] : MathScr.March1AnimaArray[ncurdir], 0);
                this.MarchObj.SetActive(true);

            });
              
          }
        /// <summary>
        /// Activates the objects row by row with 0.1 seconds between each. Null entries are logged
        /// and skipped without a wait.
        /// </summary>
        IEnumerator DelayActObj(List<GameObject[]> rows, MarchManager marchmager, int nDir)
        {
            for (int i = 0; i < rows.Count; ++i)
            {
                for (int j = 0; j < rows[i].Length; ++j)
                {
                    if (rows[i][j] == null)
                    {
                        Util.Log("null");
                    }
                    else
                    {
                        rows[i][j].SetActive(true);
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
            yield return 0;

        }
    }
}
