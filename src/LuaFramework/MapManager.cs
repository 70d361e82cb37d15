/*
 * Builds and tracks the on-screen world map for its callers. Init looks up the scene nodes under
 * GUIRoot's Canvas3 scroll view on the first accessor or load call; Reset drops every cached node
 * and collection, so the next call looks them up again. LoadLocalMap walks Cachemager.CurMapData
 * and creates or updates one BuildData per position key in BuildList. SetCityEffect and its
 * getters keep per-position effect objects in EffectList, and ExitMap destroys those views and
 * effects but leaves the tile cache. LoadSceneBuildData and LoadMapObstacle request text from
 * dbmager and parse it in their callbacks into SceneObjList and ObstacleList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace LuaFramework
{
    /// <summary>
    /// The world map: one BuildData view per tile cached in CacheManager.CurMapData (Lua fills it
    /// with MapCacheDataCenter tiles keyed by position), the views' shared label parents and
    /// city-status effects, the scene objects and obstacles read from the DB, the map's scroll view
    /// and the guide. A position is nY * 10000 + nX.
    /// </summary>
    public class MapManager : Base
    {
        public float m_MiniMapStartShowScale = 0.3f;
        /// <summary>
        /// -1 means no position is marked; SetAttackingBuildPos stores a position key here and
        /// Reset restores -1.
        /// </summary>
        public int nAttackingPos = -1;
        /// <summary>
        /// Rebuilt from scratch each time the scenebuild DB callback runs.
        /// </summary>
        public List<SceneObjData> SceneObjList = new List<SceneObjData>();
        /// <summary>
        /// Position keys of blocked tiles; a set, so a tile listed twice is stored once.
        /// </summary>
        public HashSet<int> ObstacleList = new HashSet<int>();
        /// <summary>
        /// One view per position key, added in RefreshBuild and emptied by ExitMap.
        /// </summary>
        Dictionary<int, BuildData> BuildList = new Dictionary<int, BuildData>();
        /// <summary>
        /// At most one CityEffectData per effect type per position, kept by SetCityEffect.
        /// </summary>
        Dictionary<int, BuildEffectData> EffectList = new Dictionary<int, BuildEffectData>();
        /// <summary>
        /// Null until GetEffectPre first runs, and again after Reset.
        /// </summary>
        GameObject[] EffectPre;
        GameObject BuildPre;
        Transform MapRoot;
        Transform BuildParent;
        Transform TextParent;
        Transform TextBGParent;
        Transform EffectParent;
        ScrollView4Map MoveScr;
        AllAnimaCtr AnimaScr;
        NoviceGuideCtr Guide;

        public NoviceGuideCtr GuideScr
        {
            get
            {
                // Cached after the first successful lookup. If GuideRoot is missing, null is
                // returned and the lookup is retried on each access; a destroyed component also
                // equals null under Unity's ==, so it is looked up again.
                if (Guide == null)
                {
                    Transform root = gamemager.GuideRoot;
                    Guide = root != null ? root.GetComponent<NoviceGuideCtr>() : null;
                }
                return Guide;
            }
        }

        /// <summary>
        /// Example: x 12, y 34 gives 34 * 10000 + 12 = 340012. Keys stay distinct only while nX is
        /// within 0..9999.
        /// </summary>
        public static int GetPos(int nX, int nY)
        {
            return nY * 10000 + nX;
        }

        /// <summary> Finds the world scene nodes once; Reset clears MapRoot so it runs again. </summary>
        private void Init()
        {
            // Only MapRoot is tested: if the Map node is not found, it stays null and every later
            // call searches again.
            if (MapRoot != null)
            {
                return;
            }
            MoveScr = Util.Get<ScrollView4Map>(gamemager.GUIRoot, "Canvas3/ScrollView");
            MapRoot = Util.Get<Transform>(gamemager.GUIRoot, "Canvas3/ScrollView/Viewport/Content/Map");
            BuildParent = Util.Get<Transform>(MapRoot, "Build");
            // The child named Build under the Build parent is the template that RefreshBuild
            // clones; it is not removed from the scene.
            Transform pre = Util.Get<Transform>(BuildParent, "Build");
            BuildPre = pre != null ? pre.gameObject : null;
            TextParent = Util.Get<Transform>(MapRoot, "Text");
            TextBGParent = Util.Get<Transform>(MapRoot, "TextBg");
            EffectParent = Util.Get<Transform>(MapRoot, "Effect");
            AnimaScr = Util.Get<AllAnimaCtr>(MapRoot, "Anima");
            if (AnimaScr != null)
            {
                AnimaScr.Init();
            }
        }

        public ScrollView4Map GetMoveScr()
        {
            Init();
            return MoveScr;
        }

        public Transform GetTextParent()
        {
            Init();
            return TextParent;
        }

        public Transform GetTextBGParent()
        {
            Init();
            return TextBGParent;
        }

        /// <summary> The map area on screen, as its four corners: bottom-left, bottom-right, top-right, top-left. </summary>
        public Vector2[] GetCameraRect()
        {
            ScrollView4Map scr = GetMoveScr();
            if (scr == null)
            {
                // Without the scroll view the result is four zero vectors.
                return new Vector2[4];
            }
            float w = Screen.width;
            float h = Screen.height;
            // Corners are in screen pixels with the origin at the bottom-left. On a 1920x1080
            // screen they are (0,0), (1920,0), (1920,1080) and (0,1080), each converted by
            // ConvertScreenToTilePoint.
            return new Vector2[] { scr.ConvertScreenToTilePoint(new Vector2(0, 0)), scr.ConvertScreenToTilePoint(new Vector2(w, 0)),
                scr.ConvertScreenToTilePoint(new Vector2(w, h)), scr.ConvertScreenToTilePoint(new Vector2(0, h)) };
        }

        /// <summary> Loading step before the world is first shown: scene nodes and the map view. </summary>
        public void preLoadLocalMap()
        {
            Init();
            if (MoveScr != null)
            {
                // LoadLocalMap does not call MoveScr.Init, so the scroll view is initialised only
                // here.
                MoveScr.Init();
            }
        }

        /// <summary> Shows the world: a view for every cached tile, and the map animations. </summary>
        public void LoadLocalMap()
        {
            Init();
            // Views are built before the animations restart.
            RefreshBuildData();
            ReSetAnima();
        }

        /// <summary> Leaving the world frees its building views and effects; the tile cache stays. </summary>
        public void ExitMap()
        {
            // textparent and Textbg are destroyed explicitly along with each view. Unity's Destroy
            // takes effect at the end of the frame, so the objects still exist until then.
            foreach (BuildData build in BuildList.Values)
            {
                if (build != null)
                {
                    Destroy(build.textparent.gameObject);
                    Destroy(build.Textbg.gameObject);
                    Destroy(build.gameObject);
                }
            }
            // With the dictionary empty, the next LoadLocalMap clones a fresh view for every tile.
            BuildList.Clear();
            foreach (BuildEffectData data in EffectList.Values)
            {
                // Only the effect objects are destroyed; their CityEffectData entries go away with
                // the dictionary.
                for (int n = 0; n < data.EffectList.Count; n++)
                {
                    if (data.EffectList[n].EffectObj != null)
                    {
                        Destroy(data.EffectList[n].EffectObj);
                    }
                }
            }
            EffectList.Clear();
            ExitAnima();
        }

        public void ReSetAnima()
        {
            Init();
            if (AnimaScr != null)
            {
                AnimaScr.PlayAnima();
            }
        }

        public void ExitAnima()
        {
            if (AnimaScr != null)
            {
                AnimaScr.StopAnima();
            }
        }

        public void RefreshBuildData()
        {
            Init();
            // Only adds or updates: a view whose position has left CurMapData is not removed here.
            foreach (KeyValuePair<int, MapBaseCacheData> kv in Cachemager.CurMapData)
            {
                RefreshBuild(kv.Key, kv.Value);
            }
        }

        /// <summary> Makes the tile's view from the scene's Build template if needed, fills it and shows it. </summary>
        private void RefreshBuild(int nPos, MapBaseCacheData data)
        {
            BuildData build;
            if (!BuildList.TryGetValue(nPos, out build))
            {
                // Precondition: Init must have found BuildPre, since cloning null throws.
                GameObject obj = Instantiate<GameObject>(BuildPre);
                // false keeps the template's local position, rotation and scale under the new
                // parent instead of its world placement.
                obj.transform.SetParent(BuildParent, false);
                // The clone is named by its key, e.g. "340012".
                obj.name = nPos.ToString();
                // Activated explicitly, so the clone shows even if the template is inactive.
                obj.SetActive(true);
                build = obj.GetComponent<BuildData>();
                if (build == null)
                {
                    build = obj.AddComponent<BuildData>();
                }
                // nPos and Init are set only when the view is created; the fields below are copied
                // from the tile on every refresh.
                build.nPos = nPos;
                build.Init();
                BuildList.Add(nPos, build);
            }
            build.nX = data.nX;
            build.nY = data.nY;
            build.BuildType = data.BuildType;
            build.nID = data.GetOwnID();
            build.strName = data.strName;
            build.strLVText = data.strLV;
            build.nCurHP = data.GetCurHp();
            build.nMaxHP = data.GetMaxHp();
            build.SetAct(MathScr.CacluateVectorByBuild(data.nX, data.nY), -10f);
            // The effect prefabs load on the first call and are reused; SetCityStatus is handed
            // this manager and EffectParent along with them.
            build.SetCityStatus(data.GetCityStatus(), GetEffectPre(), EffectParent, this);
        }

        /// <summary> The seven city-status effect prefabs, Resources "CityStatus0".."CityStatus6". </summary>
        private GameObject[] GetEffectPre()
        {
            // Resources.Load gives null for a missing asset, so that slot stays null rather than
            // failing.
            if (EffectPre == null)
            {
                EffectPre = new GameObject[7];
                for (int n = 0; n < 7; n++)
                {
                    EffectPre[n] = Resources.Load("CityStatus" + n) as GameObject;
                }
            }
            return EffectPre;
        }

        public BuildData GetBuildByXY(int nX, int nY)
        {
            BuildData build;
            // Reads the view cache, so this is null before LoadLocalMap or after ExitMap even when
            // the tile's data exists.
            return BuildList.TryGetValue(GetPos(nX, nY), out build) ? build : null;
        }

        /// <summary> True when the tile at (nX, nY) is owned by this player. </summary>
        public bool IsMePos(int nX, int nY)
        {
            MapBaseCacheData data;
            // Reads the tile cache rather than the views, so it still answers after ExitMap.
            return Cachemager.CurMapData.TryGetValue(GetPos(nX, nY), out data) && gamemager.IsMe(data.GetOwnID());
        }

        public void SetAttackingBuildPos(int nPos)
        {
            nAttackingPos = nPos;
        }

        public List<CityEffectData> GetCityEffectList(int nPos)
        {
            BuildEffectData data;
            // Null when no effect was ever set at nPos; otherwise the live list, so a caller's
            // changes affect this manager.
            return EffectList.TryGetValue(nPos, out data) ? data.EffectList : null;
        }

        public GameObject GetCityEffect(int nType, int nPos)
        {
            List<CityEffectData> list = GetCityEffectList(nPos);
            // The null check in the loop condition makes an unknown position return null.
            for (int n = 0; list != null && n < list.Count; n++)
            {
                if (list[n].nType == nType)
                {
                    return list[n].EffectObj;
                }
            }
            return null;
        }

        public void SetCityEffect(int nType, int nPos, GameObject obj)
        {
            BuildEffectData data;
            if (!EffectList.TryGetValue(nPos, out data))
            {
                data = new BuildEffectData();
                data.nPos = nPos;
                EffectList.Add(nPos, data);
            }
            // An existing entry of the same type just gets the new object; the previous object is
            // left to the caller and not destroyed here.
            for (int n = 0; n < data.EffectList.Count; n++)
            {
                if (data.EffectList[n].nType == nType)
                {
                    data.EffectList[n].EffectObj = obj;
                    return;
                }
            }
            CityEffectData effect = new CityEffectData();
            effect.nType = nType;
            effect.EffectObj = obj;
            data.EffectList.Add(effect);
        }

        /// <summary> Scene objects from the DB key "scenebuild": one "x,y,picture,width,height" a line. </summary>
        public void LoadSceneBuildData()
        {
            // SceneObjList keeps its old contents until dbmager invokes the callback, which clears
            // and refills it.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "scenebuild", null, delegate (DBCtrData data)
            {
                SceneObjList.Clear();
                foreach (string[] s in ReadLines(data, 5))
                {
                    SceneObjData obj = new SceneObjData();
                    // Example line "12,34,pic,1.5,2": nX 12, nY 34, strPicName "pic", fW 1.5, fH
                    // 2, nArrayPos 340012. A malformed number throws here, leaving the lines
                    // before it in the list.
                    obj.nX = int.Parse(s[0]);
                    obj.nY = int.Parse(s[1]);
                    obj.strPicName = s[2];
                    obj.fW = float.Parse(s[3]);
                    obj.fH = float.Parse(s[4]);
                    obj.nArrayPos = GetPos(obj.nX, obj.nY);
                    obj.vPos = MathScr.CacluateVectorByBuild(obj.nX, obj.nY);
                    SceneObjList.Add(obj);
                }
            }, null, false);
        }

        /// <summary> Blocked tiles from the DB key "obstacle": one "x,y" a line. </summary>
        public void LoadMapObstacle()
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "obstacle", null, delegate (DBCtrData data)
            {
                ObstacleList.Clear();
                foreach (string[] s in ReadLines(data, 2))
                {
                    // Example line "5,7" gives key 7 * 10000 + 5 = 70005.
                    ObstacleList.Add(GetPos(int.Parse(s[0]), int.Parse(s[1])));
                }
            }, null, false);
        }

        private static List<string[]> ReadLines(DBCtrData data, int nCount)
        {
            List<string[]> list = new List<string[]>();
            // No data yields an empty list, so the callers end up with empty collections.
            if (data == null || data.ByteData == null)
            {
                return list;
            }
            // Trim drops a trailing '\r' and surrounding spaces from each line. An empty line
            // splits into one field and is skipped like any line with fewer than nCount fields;
            // extra fields are kept.
            foreach (string line in Encoding.UTF8.GetString(data.ByteData).Split('\n'))
            {
                string[] s = line.Trim().Split(',');
                if (s.Length >= nCount)
                {
                    list.Add(s);
                }
            }
            return list;
        }

        /// <summary>
        /// Only references are dropped: views and effects still in the scene are not destroyed
        /// here, unlike ExitMap.
        /// </summary>
        public override void Reset()
        {
            m_MiniMapStartShowScale = 0.3f;
            nAttackingPos = -1;
            SceneObjList = new List<SceneObjData>();
            ObstacleList = new HashSet<int>();
            BuildList = new Dictionary<int, BuildData>();
            EffectList = new Dictionary<int, BuildEffectData>();
            EffectPre = null;
            BuildPre = null;
            // Clearing MapRoot is what makes Init look up the scene nodes again.
            MapRoot = null;
            BuildParent = null;
            TextParent = null;
            TextBGParent = null;
            EffectParent = null;
            MoveScr = null;
            AnimaScr = null;
            Guide = null;
        }
    }
}
