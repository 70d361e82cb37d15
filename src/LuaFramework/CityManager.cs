/*
 * Drives the city screen. It finds the map's scene nodes and builds a list of building slots from
 * a root prefab. It then fills each slot from a hashtable of building records: it loads sprites,
 * sizes images, places board objects and starts or stops a shared construction effect. Entry runs
 * through SetMapData or FirstEnterCity, which call Init before anything touches the cached
 * transforms. InitBuild and RefreshBuild then walk BuildHash one record per frame into SetBuild.
 * Map moves shift a building's local position and hand it to the ScrollViewCityMap, guide
 * coroutines wait for those moves before showing hints, and ExitCity, ReSetCity and Reset tear the
 * state down, with Reset clearing maproot so the next Init looks everything up again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace LuaFramework
{
    public class CityManager : Base
    {
        #region 宏定义
        /// <summary> 1MB大小(B) </summary> 
        public const float m_KBSize = 1048576;
        #endregion

        /// <summary>
        /// One building slot on the map. nPos is the slot number taken from its node name in
        /// InitBuild, and parent is that node. The three lists are filled together for the children
        /// Image0, Image1 and so on, so index i in BuildTrans, BuildRect and BuildPic refers to the
        /// same child. The remaining fields are copied from a record by SetBuild. An nBuildID of 0
        /// marks the slot as empty for IsPosEmpty.
        /// </summary>
        public class RootData
        {
            public int nPos = 0;
            public Transform parent = null;
            public List<Transform> BuildTrans = new List<Transform>();
            public List<RectTransform> BuildRect = new List<RectTransform>();
            public List<Image> BuildPic = new List<Image>();
            public ushort nBuildID = 0;
            public ushort nBuildType = 0;
            public ushort nBuildStatus = 0;
            public ushort nLv = 0;
            public long CdTime = 0;
            public byte bonus = 0;
            public byte chest = 0;
        };

        /// <summary>
        /// Reports bCreateCity, which SetMapData sets after its first CreateMap and Reset clears
        /// again.
        /// </summary>
        public bool IsCreateCity { get { return bCreateCity; } }
        public Transform GetMapRoot { get { return maproot; } }
        /// <summary>
        /// ReStart reads the backing flag: while it is false, ReStart opens the panel_gonggao
        /// panel.
        /// </summary>
        public bool IsCheckGuide
        {
            get
            {
                return bCheckGuide;
            }
            set
            {
                bCheckGuide = value;
            }
        }

        public ScrollViewCityMap GetMoveScr()
        {
            return MoveScr;
        }

        /// <summary>
        /// Sets the values PlaySceneSound uses: nCount is the highest sound index it may pick and
        /// nDelay is the base, in seconds, of its random wait. The new values apply from the next
        /// pick onward.
        /// </summary>
        public void SetSoundCount(int nCount, int nDelay)
        {
            nSoundCount = nCount;
            nSoundDelay = nDelay;
        }

        public Hashtable GetBuildHash()
        {
            return BuildHash;
        }

        /// <summary>
        /// Replaces the record table as a whole; nothing is redrawn until RefreshBuild or
        /// RefreshBuildByID runs, and RefreshBuildByID expects the keys to be doubles.
        /// </summary>
        public void SetBuildHash(Hashtable hash)
        {
            BuildHash = hash;
        }

        /// <summary>
        /// Looks up and caches every scene node the manager works with. The maproot check makes the
        /// lookups run only while maproot is null, so SetMapData, ExitCity and preCreateMap can
        /// each call this; after Reset clears maproot the next call searches again and runs
        /// AnimaScr.Init once more.
        /// </summary>
        private void Init()
        {
            if(maproot != null)
            {
                return;
            }
            maproot = Util.Get<Transform>(gamemager.GUIRoot, "Canvas");
            MoveScr = Util.Get<ScrollViewCityMap>(gamemager.GUIRoot, "Canvas/ScrollView");
            boardParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/BoardPic");
            boardTxtParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/BoardText");
            buildAnimaParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/Anima/buildanima");
            CityTrans = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map");
            AnimaScr = Util.Get<AllAnimaCtr>(maproot, "ScrollView/Viewport/Content/Map/Anima");
            AnimaScr.Init();
            Guidectr = Util.Get<NoviceGuideCtr>(gamemager.GUIRoot, "Canvas1/GuiCamera1/GuideRoot");
            // The screen point that every map move targets; it is computed only here, so it keeps
            // the screen size seen when Init last did its lookups.
            vCenterScreen = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            m_Ocean = Util.Get<Transform>(CityTrans, "MapTrans/Ocean");
            m_Map1 = Util.Get<Transform>(CityTrans, "MapTrans/Map1");
            m_Map2 = Util.Get<Transform>(CityTrans, "MapTrans/Map2");
            m_Map4 = Util.Get<Transform>(CityTrans, "MapTrans/Map4");
            m_Map5 = Util.Get<Transform>(CityTrans, "MapTrans/Map5");

            // The screen point at 28% of the width and 70% of the height, e.g. (537.6, 756) on a
            // 1920x1080 screen; MapAutoMove uses it to place a building away from the centre.
            vCenterOffset = new Vector2(Screen.width * 0.28f, Screen.height * 0.7f);
            m_DeckFlag1 = Util.Get<Transform>(CityTrans, "MapTrans/Map2/deckflag1");
            m_DeckFlag2 = Util.Get<Transform>(CityTrans, "MapTrans/Map2/deckflag2");
            // Runs last because it needs m_DeckFlag1 and m_DeckFlag2, found just above.
            UpdateDeckFlag();
        }

        /// <summary> 首次进入城市 </summary>
        public void FirstEnterCity()
        {
            // Stops the current track, starts the city background music and schedules the ambient
            // sounds.
            musicMager.StopCurMusic();
            //加载音乐
            Util.CallMethod("audio", "playcitybackmusic", citymager.GetBackMusic());
            // PlaySceneSound is polled every 5 seconds after a 10 second wait and decides itself
            // whether enough time has passed to play a sound.
            InvokeRepeating("PlaySceneSound", 10.0f, 5.0f);

            // The created flag, the load-complete log and the playing state are set before the
            // background textures arrive, so they do not wait on that load.
            citymager.bCreateCity = true;
            //这里设置加载剧情结束
            gamemager.SetGameLoadEndLog(GameStartTimeNode.Game_AllLoadOk);
            gamemager.SetCurGameState((int)GameState.Game_Playing);
            citymager.GetMapRoot.gameObject.SetActive(true);
            //加载图片
            SetCityMapTexture(delegate (object[] ab)
            {
                UpdateMager.HideUpDateUI();
                GameManager.SetGameObjectAct(gamemager.GuideRoot.gameObject, true);
                // Frees unreferenced assets and forces a garbage collection while the cover is
                // still enabled; it is switched off two lines below.
                Resources.UnloadUnusedAssets();
                GC.Collect();
                gamemager.SetGameCoverEnable(false);
                gamemager.LoadRemindResData();
                // The tracking event is sent on the first pass only, since bFirstEnterCity is
                // cleared right after; Reset sets it back to true.
                if(bFirstEnterCity)
                {
					SDKMager.Tracking(30014);
				}
                bFirstEnterCity = false;
                // Locally stored order details are loaded only when the AppConst SDK switch is on.
                if (AppConst.bUseVelroZoSDK)
                {
                    SDKMager.getChannelSDK().LoadOrderInfoInLocal();
                }
            });
        }

        /// <summary> 初始化城市地图 </summary>
        public void SetMapData(string strName, int nX, int nY, float fW, float fH)
        {
            // The music volume is set to 100 before anything below starts playing.
            gamemager.nMusicVolume = 100;
            Init();

            maproot.gameObject.SetActive(true);
            
            if (!bCreateCity)
            {
                //添加建筑
                gamemager.SetGameStartLog(GameStartTimeNode.Game_StartCreateCity);
                //加载音乐
                Util.CallMethod("audio", "playcitybackmusic", GetBackMusic());
                // On this path the first ambient sound poll comes after 10 seconds.
                InvokeRepeating("PlaySceneSound", 10.0f, 5.0f);

                Transform SkipBtn = Util.Get<Transform>(gamemager.GUIRoot, "Canvas/GuiCamera/btn_skip");
                if (SkipBtn != null)
                {
                    SkipBtn.gameObject.SetActive(false);
                }
                // New-player setup: the flag selection panel is initialised and the first officer
                // display turned off.
                if (gamemager.bNewPlayer == true)
                {
                    Util.CallMethod("panel_selflag", "InitData", true);
                    gamemager.SetFirstShowOfficer(false);
					SDKMager.Tracking(30012);
				}

                // BuildRoot may still be null when this callback runs, because InitBuild can
                // create it in a load callback, hence the check.
                gamemager.HideCoverImage(() => {
                    if (BuildRoot != null)
                    {
                        BuildRoot.gameObject.SetActive(true);
                    }
                    UpdateMager.HideUpDateUI();
                }, 0.5f);
                CreateMap();
                // From here on SetMapData takes the else branch, and RefreshBuild's guard passes
                // even once bFirstEnterCity has been cleared.
                bCreateCity = true;
            }
            else
            {
                if (!gamemager.bNewPlayer)
                {
                    //加载音乐
                    Util.CallMethod("audio", "playcitybackmusic", GetBackMusic());
                    // On re-entry the first ambient sound poll comes after 1 second instead of 10.
                    InvokeRepeating("PlaySceneSound", 1.0f, 5.0f);
                    RefreshBuild();
                    UpdateMager.HideUpDateUI();
                    // Restarts the guide's repeating check named checkui, which ExitCity cancels.
                    mapManager.GuideScr.StartInvokeFun("checkui");
                    if (BuildRoot != null)
                    {
                        BuildRoot.gameObject.SetActive(true);
                    }
                    AnimaScr.PlayAnima();
                }
               
            }
        }

        /// <summary>
        /// Reads five Profiler counters, converts each to MB by dividing by m_KBSize and writes
        /// them into the shared systemInfo builder. Setting Length to 0 first discards whatever the
        /// builder held, so showinfo logs its own text before calling this. Example: a mono heap of
        /// 33554432 bytes shows as 32.
        /// </summary>
        public string GetMemoryInfo()
        {
            float totalCount = Profiler.GetTotalAllocatedMemory() / m_KBSize;
            float totalReservedCount = Profiler.GetTotalReservedMemory() / m_KBSize;
            float unusedCount = Profiler.GetTotalUnusedReservedMemory() / m_KBSize;
            float monoCount = Profiler.GetMonoHeapSize() / m_KBSize;
            float usedCount = Profiler.GetMonoUsedSize() / m_KBSize;
            systemInfo.Length = 0;
            systemInfo.Append("chhh:TotalAllocatedMemory：" + totalCount);
            systemInfo.Append("MB\nTotalReservedMemory：" + totalReservedCount);
            systemInfo.Append("MB\nTotalUnusedReservedMemory:" + unusedCount);
            systemInfo.Append("MB\nMonoHeapSize:" + monoCount);
            systemInfo.Append("MB\nMonoUsedSize:" + usedCount);
            return systemInfo.ToString();
        }

        /// <summary>
        /// After a 10 second wait, appends device, graphics and CPU details from SystemInfo to
        /// systemInfo and logs them. It then clears the builder and sends the memory summary from
        /// GetMemoryInfo to the server log.
        /// </summary>
        IEnumerator showinfo()
        {
            yield return new WaitForSeconds(10f);

            systemInfo.Append("\tTitle: 当前系统基础信息：\n设备模型：" + SystemInfo.deviceModel);
            systemInfo.Append("\n设备名称：" + SystemInfo.deviceName + "\n设备类型：" + SystemInfo.deviceType);
            systemInfo.Append("\n设备唯一标识符：" + SystemInfo.deviceUniqueIdentifier);
            systemInfo.Append("\n显卡标识符：" + SystemInfo.graphicsDeviceID);
            systemInfo.Append("\n显卡设备名称：" + SystemInfo.graphicsDeviceName);
            systemInfo.Append("\n显卡厂商：" + SystemInfo.graphicsDeviceVendor);
            systemInfo.Append("\n显卡厂商ID:" + SystemInfo.graphicsDeviceVendorID);
            systemInfo.Append("\n显卡支持版本:" + SystemInfo.graphicsDeviceVersion);
            systemInfo.Append("\n显存（M）：" + SystemInfo.graphicsMemorySize);
            systemInfo.Append("\n显卡像素填充率(百万像素/秒)，-1未知填充率：" + SystemInfo.graphicsPixelFillrate);
            systemInfo.Append("\n显卡支持Shader层级：" + SystemInfo.graphicsShaderLevel);
            systemInfo.Append("\n支持最大图片尺寸：" + SystemInfo.maxTextureSize);
            systemInfo.Append("\nnpotSupport：" + SystemInfo.npotSupport);
            systemInfo.Append("\n操作系统：" + SystemInfo.operatingSystem);
            systemInfo.Append("\nCPU处理核数：" + SystemInfo.processorCount);
            systemInfo.Append("\nCPU类型：" + SystemInfo.processorType);
            systemInfo.Append("\n支持的渲染目标数量：" + SystemInfo.supportedRenderTargetCount);
            systemInfo.Append("\nsupports3DTextures：" + SystemInfo.supports3DTextures);
            systemInfo.Append("\n支持计算着色器：" + SystemInfo.supportsComputeShaders);
            systemInfo.Append("\n支持图像特效：" + SystemInfo.supportsImageEffects);
            systemInfo.Append("\nsupportsInstancing：" + SystemInfo.supportsInstancing);
            systemInfo.Append("\nsupportsRenderTextures：" + SystemInfo.supportsRenderTextures);
            systemInfo.Append("\nsupportsRenderToCubemap：" + SystemInfo.supportsRenderToCubemap);
            systemInfo.Append("\nsupportsShadows：" + SystemInfo.supportsShadows);
            systemInfo.Append("\nsupportsSparseTextures：" + SystemInfo.supportsSparseTextures);
            systemInfo.Append("\nsupportsStencil：" + SystemInfo.supportsStencil);
            systemInfo.Append("\nsupportsVertexPrograms：" + SystemInfo.supportsVertexPrograms);
            systemInfo.Append("\nsupportsVibration：" + SystemInfo.supportsVibration);
            systemInfo.Append("\n内存大小：" + SystemInfo.systemMemorySize);
            Util.Log(systemInfo, true, false, "<color=#ffffff>");
            systemInfo.Length = 0;
            Util.LogServer(GetMemoryInfo(), true, false, "<color=#ffffff>");
        }

        /// <summary>
        /// Plays one random ambient sound when the time since the last one exceeds a random wait,
        /// and otherwise does nothing on this poll. On the very first poll fSoundStart and
        /// fTimeDelay are both 0, so a sound plays at once.
        /// </summary>
        void PlaySceneSound()
        {
            if (Time.time - fSoundStart > fTimeDelay)
            {
                fSoundStart = Time.time;
                // The next wait is nSoundDelay times a float in [1, 4], so between 5 and 20
                // seconds with the default of 5.
                fTimeDelay = nSoundDelay * UnityEngine.Random.Range(1.0f, 4.0f);
                // The int form of Range excludes its upper bound, so with nSoundCount 7 this
                // yields 0..7; 0 is raised to 1, giving 1..7 with 1 twice as likely as any other
                // index.
                int nValue = UnityEngine.Random.Range(0, nSoundCount + 1);
                nValue = nValue == 0 ? 1 : nValue;
                // With nSoundCount 0 the pick is 0, raised to 1 and clamped back to 0 here.
                nValue = nValue > nSoundCount ? nSoundCount : nValue;
                Util.CallMethod("audio", "playcityscenesound", nValue);
            }
        }

        /// <summary>
        /// Attaches the single shared construction effect to parent and positions it; there is one
        /// instance for the whole city, so showing it on another slot moves it off the previous
        /// one. The first call loads the buildingupgradeeffect bundle and instantiates its Building
        /// asset in the callback. buildingEffectActive is set to true first, so a
        /// HideBuildingEffect call made before the load completes still leaves the effect hidden
        /// when it arrives.
        /// </summary>
        public void ShowBuildingEffect(Transform parent, int nPos)
        {
            buildingEffectActive = true;
            if (buildingEffect == null)
            {
                dbmager.SetDBCtr(DBCtrlType.Type_Get, "buildingupgradeeffect", null, null, delegate (AssetBundle ab) {
                    // Checked again inside the callback because two calls made before the first
                    // load finishes each request the bundle; only the first callback instantiates
                    // and the later ones reuse that object.
                    if (buildingEffect == null)
                    {
                        GameObject loadObj = ab.LoadAsset<GameObject>("Building");
                        if (loadObj != null)
                        {
                            buildingEffect = Instantiate<GameObject>(loadObj);
                            loadObj = null;
                        }
                    }
                    if (buildingEffect != null)
                    {
                        buildingEffect.transform.SetParent(parent);
                        buildingEffect.SetActive(buildingEffectActive);
                        // Left-board slots get the effect 105 units lower and at scale 1.1; every
                        // other slot gets it at the origin with scale 0.75.
                        buildingEffect.transform.localPosition = nPos == (int)BuildBoardPos.Left ? new Vector3(0f, -105f, 0f) : Vector3.zero;
                        ParticleScalerInGame pscale = buildingEffect.GetComponent<ParticleScalerInGame>();
                        if (pscale != null)
                        {
                            pscale.SetScale(nPos == (int)BuildBoardPos.Left ? 1.1f : 0.75f);
                        }
                    }
                }, true);
            }
            else
            {
                buildingEffect.transform.SetParent(parent);
                buildingEffect.SetActive(buildingEffectActive);
                buildingEffect.transform.localPosition = nPos == (int)BuildBoardPos.Left ? new Vector3(0f, -105f, 0f) : Vector3.zero;
                ParticleScalerInGame pscale = buildingEffect.GetComponent<ParticleScalerInGame>();
                if (pscale != null)
                {
                    pscale.SetScale(nPos == (int)BuildBoardPos.Left ? 1.1f : 0.75f);
                }
            }
        }
        /// <summary>
        /// With an instance the effect is deactivated directly; without one only the flag is
        /// cleared, so the pending load in ShowBuildingEffect arrives inactive.
        /// </summary>
        public void HideBuildingEffect()
        {
            if (buildingEffect != null)
                buildingEffect.SetActive(false);
            else
                buildingEffectActive = false;
        }
        /// <summary>
        /// Same load-or-reuse pattern as ShowBuildingEffect with the Building_levelup asset from
        /// the same bundle, but the effect is always activated and a coroutine hides it 2.5 seconds
        /// later. Left slots get it 85 units lower at scale 1, and other slots get it at the origin
        /// with scale 0.8. Resources.UnloadUnusedAssets runs only right after the first
        /// instantiation.
        /// </summary>
        public void ShowBuildingLevelupEffect(Transform parent, int nPos)
        {
            if (buildingLevelupEffect == null)
            {
                dbmager.SetDBCtr(DBCtrlType.Type_Get, "buildingupgradeeffect", null, null, delegate (AssetBundle ab) {
                    if (buildingLevelupEffect == null)
                    {
                        GameObject loadObj = ab.LoadAsset<GameObject>("Building_levelup");
                        if (loadObj != null)
                        {
                            buildingLevelupEffect = Instantiate<GameObject>(loadObj);
                            loadObj = null;
                            Resources.UnloadUnusedAssets();
                        }
                    }
                    if (buildingLevelupEffect != null)
                    {
                        buildingLevelupEffect.transform.SetParent(parent);
                        buildingLevelupEffect.SetActive(true);
                        buildingLevelupEffect.transform.localPosition = nPos == (int)BuildBoardPos.Left ? new Vector3(0f, -85f, 0f) : Vector3.zero;
                        ParticleScalerInGame pscale = buildingLevelupEffect.GetComponent<ParticleScalerInGame>();
                        if (pscale != null)
                        {
                            pscale.SetScale(nPos == (int)BuildBoardPos.Left ? 1f : 0.8f);
                        }
                        StartCoroutine(HideBuildingLevelupEffect());
                    }
                }, true);
            }
            else
            {
                buildingLevelupEffect.transform.SetParent(parent);
                buildingLevelupEffect.SetActive(true);
                buildingLevelupEffect.transform.localPosition = nPos == (int)BuildBoardPos.Left ? new Vector3(0f, -85f, 0f) : Vector3.zero;
                ParticleScalerInGame pscale = buildingLevelupEffect.GetComponent<ParticleScalerInGame>();
                if (pscale != null)
                {
                    pscale.SetScale(nPos == (int)BuildBoardPos.Left ? 1f : 0.8f);
                }
                StartCoroutine(HideBuildingLevelupEffect());
            }
        }
        /// <summary>
        /// Deactivates the shared level-up effect after 2.5 seconds; the null check covers the
        /// field being cleared by Reset during the wait.
        /// </summary>
        IEnumerator HideBuildingLevelupEffect()
        {
            yield return new WaitForSeconds(2.5f);

            if (buildingLevelupEffect != null)
                buildingLevelupEffect.SetActive(false);
        }

        // 升级建筑时出现金光特效
        public void AddBuildLeveupAnim(int nPos)
        {
            // GetRoot only confirms the slot exists. The effect's parent is found by name instead,
            // as the child of the Build node named after nPos, so node names and RootData.nPos
            // must agree.
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                Util.Log("root" + nPos + " Is Null!!", true, false, "<color=#ffffff>");
                return;
            }
            // 特效
            ShowBuildingLevelupEffect(CityTrans.FindChild("Build").gameObject.transform.FindChild(nPos.ToString()).gameObject.transform, nPos);
        }

        /// <summary> //添加建筑动画 </summary>
        public void AddBuildAnima(int nPos)
        {
            // An unknown slot is logged and nothing else happens, not even the click sound.
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                Util.Log("root" + nPos + " Is Null!!", true, false, "<color=#ffffff>");
                return;
            }
            // The slot node is found by name under Build and kept in citybuildanima and
            // build_root.
            citybuildanima = CityTrans.FindChild("Build").gameObject;
            build_root = citybuildanima.transform.FindChild(nPos.ToString()).gameObject;

           // 建筑闪光效果
           ShowBuildingEffect(build_root.transform, nPos);

            // BuildAnima holds only null values and works as the set of positions whose
            // construction effect is shown; RemoveBuildAnima acts only on positions in it. A
            // repeat add leaves the set unchanged, but the effect is still moved and the sound
            // still plays.
            if (!BuildAnima.ContainsKey(nPos))
            {
                BuildAnima.Add(nPos, null);
            }

            // 点击建造音效
            Util.CallMethod("audio", "playsound", "click_bulid");
        }
        /// <summary>
        /// Keys are copied into a list first because RemoveBuildAnima removes entries, and removing
        /// from a Dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        public void RemoveAllBuildAnima()
        {
            List<int> lrestkey = new List<int>();
            foreach (KeyValuePair<int, GameObject> childKeyvalue in BuildAnima)
            {
                int child = childKeyvalue.Key;
                lrestkey.Add(child);
            }
            for (int i = 0; i < lrestkey.Count; i++)
            {
                RemoveBuildAnima(lrestkey[i], false);
            }
        }
        /// <summary>
        /// Does nothing for a position that is not tracked. A tracked position whose slot cannot be
        /// found is logged and stays in the set; otherwise it is removed and the shared effect is
        /// hidden.
        /// </summary>
        public void RemoveBuildAnima(int nPos, bool bShow = true)
        {
            if (BuildAnima.ContainsKey(nPos))
            {
                RootData root = GetRoot(nPos);
                if (root == null)
                {
                    Util.Log("root" + nPos + " Is Null!!", true, false, "<color=#ffffff>");
                    return;
                }
                BuildAnima[nPos] = null;
                BuildAnima.Remove(nPos);
                HideBuildingEffect();
            }
        }

        /////////////////////////////拿到城市数据进行刷新/////////////////////////
        private void SetBuild(Hashtable childhash)
        {
            int nPos = System.Convert.ToInt32(childhash["pos"]);
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                Util.Log("root" + nPos + " Is Null!!", true, false, "<color=#ffffff>");
                return;
            }
            root.nBuildID = System.Convert.ToUInt16(childhash["id"]);
            root.nBuildStatus = System.Convert.ToUInt16(childhash["build_status"]);
            // Status 1 stops the effect and closes the repair click panel, the Upgrade status
            // shows the effect, and any other status leaves both unchanged.
            switch (root.nBuildStatus)
            {
                case 1:
                    RemoveBuildAnima(nPos);
                    Util.CallMethod("panel_cityeffect", "CloseRepairClick");
                break;
                case (int)ActionState.Upgrade:
                    AddBuildAnima(nPos);
                break;
            }
            root.nBuildType = System.Convert.ToUInt16(childhash["build_type"]);
            root.nLv = System.Convert.ToUInt16(childhash["level"]);
            // For the temple the level is passed to SDKMager; above level 9 the guide's checkui
            // repeat is cancelled and the guide game value is set to false.
            if (root.nBuildType == (int)ArchitectureId.Temple)
            {
                SDKMager.SetLV(root.nLv);
                // 内购引导完成
                if (root.nLv > 9)
                {
                    mapManager.GuideScr.CancelInvokeFun("checkui");
                    mapManager.GuideScr.SetValueToGuideGame(false, false);
                }
            }

            root.CdTime = System.Convert.ToInt64(childhash["cdtime"]);
            root.bonus = System.Convert.ToByte(childhash["bonus"]);
            // 宝箱小材料
            root.chest = System.Convert.ToByte(childhash["chest"]);
            
            // The size lookup id is type * 100 plus the level, with level 0 treated as 1: type 3
            // at level 0 gives 301, at level 12 gives 312.
            int id = root.nBuildType * 100;
            int nLv;
            if (root.nLv == 0)
            {
                nLv = 1;
            }
            else
            {
                nLv = root.nLv;
            }
            int nId = id + nLv;
            object[] retvalue = Util.CallGlobalMethod("getbuildSize", nId.ToString(), (int)UICaculateType.X, (int)UICaculateType.Y);
            float nx = 0.0f;
            float ny = 0.0f;
            // getbuildSize must return exactly two strings. Any other count, or text that fails to
            // parse, leaves a 0 and the current sizes stay; an element that is not a string throws
            // InvalidCastException on the cast.
            if (retvalue.Length == 2)
            {
                float.TryParse(((string)retvalue[0]), out nx);
                float.TryParse(((string)retvalue[1]), out ny);
            }
            if (nx > 0 && ny > 0)
            {
                // The loop is bounded by BuildTrans but indexes BuildRect; InitBuild adds to both
                // lists together, so their counts match.
                for (int i = 0; i < root.BuildTrans.Count; i++)
                {
                    root.BuildRect[i].sizeDelta = new Vector2(nx, ny);
                }
            }

            // The asset name is build_<type>_1, e.g. build_7_1. For the Officer type every branch
            // of the switch appends "_1", so its name becomes build_<type>_1_1.
            string strAsset = "build_" + root.nBuildType + "_1";
            if (root.nBuildType == (int)ArchitectureId.Officer)
            {
                int nVariant = UnityEngine.Random.Range(0, 2); 
                switch (nVariant)
                {
                    case 0:
                        strAsset += "_1";
                        break;
                    case 1:
                        strAsset += "_1";
                        break;
                    default:
                        strAsset += "_1";
                        break;
                }
            }         

            string strBuildAb = "build";
            // Only image 0 loads with a callback. Once it arrives image 0 is shown, and images 1
            // and up get the same name rebuilt and their loads started, each shown at once without
            // waiting for its own load.
            imagemager.LoadImage2(strBuildAb, strAsset, root.BuildPic[0], delegate (object[] objarray) {
                (root.BuildTrans[0]).gameObject.SetActive(true);
                for (int i = 1; i < root.BuildTrans.Count; i++)
                {
                    strAsset = "build_" + root.nBuildType + "_1";
                    if (root.nBuildType == (int)ArchitectureId.Officer)
                    {
                        int nVariant = UnityEngine.Random.Range(0, 2);
                        switch (nVariant)
                        {
                            case 0:
                                strAsset += "_1";
                                break;
                            case 1:
                                strAsset += "_1";
                                break;
                            default:
                                strAsset += "_1";
                                break;
                        }
                    }                   
                    imagemager.LoadImage2(strBuildAb, strAsset, root.BuildPic[i]);
                    (root.BuildTrans[i]).gameObject.SetActive(true);
                }
            });
            //板子
            if (boardParent.FindChild(root.nPos.ToString()) == null)
            {
                Panelmager.LoadCityBuildBoard("buildboard_pic", (GameObject obj) => {
                    if(boardParent.FindChild(root.nPos.ToString()) != null && obj != null)
                    {
                        Destroy(obj);
                        return;
                    }
                    if (obj != null)
                    {
                        // The board is placed 136 units above the slot in the slot's space and
                        // then moved under boardParent. SetParent keeps world position by default,
                        // so it stays above the slot while living under the board layer.
                        obj.transform.SetParent(root.parent);
                        Vector3 p = new Vector3(0f, 136f, 0f);
                        obj.transform.localPosition = p;
                        obj.transform.SetParent(boardParent);
                        obj.transform.localScale = Vector3.one;
                        obj.name = (root.nPos).ToString();
                    }
                });
            }
            // Same pattern for the text board; setBuildboard runs after the load callback, even
            // when no object came back, or at once when the board already exists.
            if (boardTxtParent.FindChild(root.nPos.ToString()) == null)
            {
                Panelmager.LoadCityBuildBoard("buildboard_text", (GameObject obj) => {
                    if (boardTxtParent.FindChild(root.nPos.ToString()) != null && obj != null)
                    {
                        Destroy(obj);
                        return;
                    }
                    if (obj != null)
                    {
                        obj.transform.SetParent(root.parent);
                        Vector3 pos = new Vector3(0f, 136f, 0f);
                        obj.transform.localPosition = pos;
                        obj.transform.SetParent(boardTxtParent);
                        obj.transform.localScale = Vector3.one;
                        obj.name = (root.nPos).ToString();
                    }
                    Util.CallGlobalMethod("setBuildboard", root.nPos);
                });
            }
            else
            {
                Util.CallGlobalMethod("setBuildboard", root.nPos);
            }
            // A construction animation node named after the slot under buildanima is switched on
            // if present and inactive.
            Transform animatrans = buildAnimaParent.FindChild(root.nPos.ToString());
            if (animatrans != null)
            {
                if (!animatrans.gameObject.activeSelf)
                {
                    animatrans.gameObject.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Marks the slot empty, so IsPosEmpty returns true, and hides its images; boards and the
        /// other record fields are left as they were.
        /// </summary>
        public void RemoveBuild(int nPos)
        {
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                return;
            }
            root.nBuildID = 0;
            for (int i = 0; i < root.BuildTrans.Count; i++)
            {
                (root.BuildTrans[i]).gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Linear search returning the first slot with that position, or null for an unknown one;
        /// callers either log or return on null.
        /// </summary>
        public RootData GetRoot(int nPos)
        {
            for (int i = 0; i < BuildList.Count; i++)
            {
                if (BuildList[i].nPos == nPos)
                {
                    return BuildList[i];
                }
            }
            return null;
        }
        /// <summary> 获取建筑等级 </summary>
        public int GetBuildLV(int nType)
        {
            // Highest level among slots of this type, or 0 when there are none; slots at levels 3
            // and 5 give 5.
            int nMax = 0;
            for (int i = 0; i < BuildList.Count; i++)
            {
                if (BuildList[i].nBuildType == nType)
                {
                    nMax = BuildList[i].nLv > nMax ? BuildList[i].nLv : nMax;
                }
            }
            return nMax;
        }
        /// <summary> 获取可升级到该等级的建筑位置 </summary>
        public int CanBuildLVUp(int nBuildType, int nLV)
        {
            // Returns the first slot of the type sitting one level below nLV, so nLV 4 finds a
            // level 3 slot; -1 when none matches.
            for (int i = 0; i < BuildList.Count; i++)
            {
                if (BuildList[i].nBuildType == nBuildType && BuildList[i].nLv == nLV - 1)
                {
                    return BuildList[i].nPos;
                }
            }
            return -1;
        }
        /// <summary> 是否已经存在建设中的该建筑 </summary>
        public int IsExitBuild(int nBuildType)
        {
            // Returns the first slot of the type whose status is Upgrade, or -1 when there is
            // none.
            for (int i = 0; i < BuildList.Count; i++)
            {
                if (BuildList[i].nBuildType == nBuildType && BuildList[i].nBuildStatus == (int)ActionState.Upgrade)
                {
                    return BuildList[i].nPos;
                }
            }
            return -1;
        }
        /// <summary> 此建筑地块是否为空 </summary>
        public bool IsPosEmpty(int nPos)
        {
            // An unknown position returns false, the same as an occupied one.
            for (int i = 0; i < BuildList.Count; i++)
            {
                if (BuildList[i].nPos == nPos)
                {
                    return BuildList[i].nBuildID == 0;
                }
            }
            return false;
        }

        ////////////////////// 开始城市建造相关/////////////
        void InitBuild()
        {
            // Uses an existing Build node under CityTrans if one is found and refreshes at once;
            // otherwise it loads the city_root prefab and builds the slot list in the load
            // callback.
            if (BuildRoot == null)
            {
                BuildRoot = Util.Get<Transform>(CityTrans, "Build");
            }
            if (BuildRoot == null)
            {
                //加载建筑根节点
                Panelmager.LoadCityRoot("city_root", (GameObject obj) => {
                    if (obj != null)
                    {
                        // The new root takes Anima's sibling index, which puts it just before the
                        // animation node among CityTrans's children, so the animations draw over
                        // the buildings.
                        int nSnibling = AnimaScr.transform.GetSiblingIndex();
                        // SetParent with false keeps the prefab's local values; position and scale
                        // are then set explicitly.
                        obj.transform.SetParent(CityTrans, false);
                        obj.transform.localPosition = new Vector3(0, 0, -30);
                        obj.transform.localScale = Vector3.one;
                        obj.name = "Build";
                        obj.transform.SetSiblingIndex(nSnibling);
                        obj.SetActive(true);
                        
                        BuildRoot = obj.transform;
                        BuildList.Clear();
                        // Slots are found by the names 1, 2, 3 and so on, and the scan stops at
                        // the first missing number: children named 1, 2 and 4 give only slots 1
                        // and 2.
                        for (int i = 0; i < obj.transform.childCount; i++)
                        {
                            Transform trans = obj.transform.Find((i + 1).ToString());
                            if (trans == null)
                            {
                                break;
                            }
                            trans.gameObject.SetActive(true);
                            int nPos;
                            if (int.TryParse(trans.name, out nPos))
                            {
                                RootData data = new RootData();
                                data.parent = trans;
                                // Images are taken in the order Image0, Image1 and so on, up to
                                // the first missing name, and each stays hidden until SetBuild
                                // loads its sprite.
                                for (int j = 0; j < trans.childCount; j++)
                                {
                                    Transform CreateTrans = trans.FindChild("Image" + j);
                                    if (CreateTrans == null)
                                    {
                                        break;
                                    }
                                    data.BuildPic.Add(CreateTrans.GetComponent<Image>());
                                    data.BuildRect.Add(CreateTrans.GetComponent<RectTransform>());
                                    data.BuildTrans.Add(CreateTrans);
                                    data.BuildTrans[j].gameObject.SetActive(false);
                                }
                                //添加建设
                                data.nPos = nPos;
                                BuildList.Add(data);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        // For new players the root stays hidden; others get their records applied
                        // right away.
                        if (!gamemager.bNewPlayer)
                        {
                            RefreshBuild();
                        }
                        else
                        {
                            BuildRoot.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        Util.Log("Root is null!!!", true, false, "<color=#ffffff>");
                    }
                });
            }
            else
            {
                RefreshBuild();
            }
        }

        /// <summary> 刷新数据内容地图 </summary>
        public void RefreshBuildByID(int nID)
        {
            // Without a record table nothing is refreshed.
            if (BuildHash == null)
            {
                Util.Log("BuildHash is null!!!", true, false, "<color=#ffffff>");
                return;
            }

            // BuildHash keys are doubles, so the int id is cast; a boxed int never equals a boxed
            // double as a Hashtable key. Ids not in the table are ignored.
            if (BuildHash.ContainsKey((double)nID))
            {
                Hashtable bildhash = (Hashtable)BuildHash[(double)nID];
                SetBuild(bildhash);
            }
        }

        /// <summary> 刷新数据 </summary>
        public void RefreshBuild()
        {
            // Proceeds only when the city is created or the first entry is still pending, a record
            // table is set and BuildRoot exists.
            if (!bCreateCity && !bFirstEnterCity)
            {
                return;
            }
            if (BuildHash == null)
            {
                Util.Log("BuildHash is null!!!", true, false, "<color=#ffffff>");
                return;
            }
            if (BuildRoot == null)
            {
                return;
            }
            BuildRoot.gameObject.SetActive(true);
            // The string forms of StopCoroutine and StartCoroutine go together, so a pass still
            // running is stopped before a new one starts and two passes never overlap.
            StopCoroutine("CreateAllBuild");
            StartCoroutine("CreateAllBuild");
        }
        /// <summary>
        /// Waits one frame, then applies one record per frame; any non-null yield value such as 1
        /// or 4 waits a single frame, not that many. Hashtable order is unspecified, so slots fill
        /// in no fixed order.
        /// </summary>
        IEnumerator CreateAllBuild()
        {
            yield return 1;
            foreach (DictionaryEntry childkeyvalue in BuildHash)
            {
                nSelPic = nSelPic > 3 ? 1 : nSelPic;
                Hashtable childhash = (Hashtable)childkeyvalue.Value;
                SetBuild(childhash);
                yield return 4;
            }
        }
        /// <summary> 预加载城市的内容 </summary>
        public IEnumerator preCreateMap()
        {
            yield return 1;
            Init();
            yield return 1;
            Transform SkipBtn = Util.Get<Transform>(gamemager.GUIRoot, "Canvas/GuiCamera/btn_skip");
            if (SkipBtn != null)
            {
                SkipBtn.gameObject.SetActive(false);
            }
            if (gamemager.bNewPlayer == true)
            {
                gamemager.SetFirstShowOfficer(false);
                Util.CallMethod("panel_selflag", "InitData", true);
				SDKMager.Tracking(30012);
			}
            if (BuildRoot != null)
            {
                BuildRoot.gameObject.SetActive(true);
            }
            yield return 1;
            InitBuild();
        }
        /// <summary>
        /// InitBuild may finish in a load callback, so the load-complete log, the playing state,
        /// the unload and the animation start here can come before the buildings appear.
        /// </summary>
        private void CreateMap()
        {
            InitBuild();
            gamemager.SetGameLoadEndLog(GameStartTimeNode.Game_AllLoadOk);
            gamemager.SetCurGameState((int)GameState.Game_Playing);
            Resources.UnloadUnusedAssets();
            AnimaScr.PlayAnima();
        }

        public void BuildCallBack(GameObject obj)
        {
            // Taps closer than 0.4 seconds to the last accepted one are ignored: taps at 10.0 and
            // 10.3 run once, and a third at 10.5 runs again, since only accepted taps update the
            // time.
            if (Time.time - fBuildCallTime < 0.4f)
                return;
            fBuildCallTime = Time.time;

            Transform firstImage = obj.transform.FindChild("Image0");
            // Image0 is active only while the slot shows a building, so only occupied slots
            // bounce.
            if (firstImage.gameObject.activeSelf)
            {
                ClickBuildAnima(obj);
            }

            Util.CallMethod("buildview", "ClickBuild", obj);
            Util.CallGlobalMethod("build_click_effects", obj.name);
        }

        /// <summary> 选择建筑物前的界面显示 </summary>
        public void ViewBuild(int nType, int nSel)
        {
            // A type of 0 or less hides every image of the slot; an unknown slot is ignored either
            // way.
            RootData sel = null;
            if (nType <= 0)
            {
                sel = GetRoot(nSel);
                if (sel == null)
                {
                    return;
                }
                for (int i = 0; i < sel.BuildTrans.Count; i++)
                {
                    sel.BuildTrans[i].gameObject.SetActive(false);
                }
                sel = null;
                return;
            }
            sel = GetRoot(nSel);
            if (sel == null)
            {
                return;
            }
            int nId = 0;
            // The preview always uses the level 1 size: type 5 looks up 501.
            nId = nType * 100 + 1;
            object[] retvalue = Util.CallGlobalMethod("getbuildSize", nId.ToString(), (int)UICaculateType.X, (int)UICaculateType.Y);
            float nx = 0.0f;
            float ny = 0.0f;
            if (retvalue.Length == 2)
            {
                float.TryParse(((string)retvalue[0]), out nx);
                float.TryParse(((string)retvalue[1]), out ny);
            }
            if (nx > 0 && ny > 0)
            {
                for (int i = 0; i < sel.BuildRect.Count; i++)
                {
                    sel.BuildRect[i].sizeDelta = new Vector2(nx, ny);
                }
            }

            // The preview asset is build_<type>_1, with _1 added once more for the Officer type,
            // the same name SetBuild loads.
            string strAsset = "build_" + nType + "_1";
            if (nType == (int)ArchitectureId.Officer)
            {
                strAsset += "_1";
            }
            string strBuildAb = "build";
            imagemager.LoadImage2(strBuildAb, strAsset, sel.BuildPic[0], delegate (object[] objarray) {
                (sel.BuildTrans[0]).gameObject.SetActive(true);
                for (int i = 1; i < sel.BuildTrans.Count; i++)
                {
                    imagemager.LoadImage2(strBuildAb, strAsset, sel.BuildPic[i]);
                    (sel.BuildTrans[i]).gameObject.SetActive(true);
                }
            });
        }

        /// <summary>
        /// The second tween is delayed by fScaleTime, so the object grows to (1.01, 1.02, 1) in 0.1
        /// seconds and then returns to 1 over 0.5 seconds.
        /// </summary>
        public void ClickBuildAnima(GameObject obj)
        {
            iTween.ScaleTo(obj, iTween.Hash("scale", vNextScale, "time", fScaleTime, "islocal", true));
            iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "islocal", true, "delay", fScaleTime));
        }

        /// <summary>
        /// Shifts the position by +2048 on x and -1024 on y and moves that point to the screen
        /// centre: (100, 200, 0) becomes (2148, -824, 0).
        /// </summary>
        public void SetAutoMove(Vector3 vPos, float fValue = (int)BuildMoveStep.MoveStep)
        {
            vPos.x += 2048f;
            vPos.y -= 1024f;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vPos);
        }
        /// <summary> 自动移动到建筑前，以及对这个建筑弹窗进行处理 </summary>
        public bool MoveToBuild(int nPos, float fMoveTime = 0.2f)
        {
            // Returns false for an unknown slot. Otherwise it moves the map to the slot and, after
            // fMoveTime, has the guide show that slot.
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                return false;
            }
            MoveToPos(root.parent.gameObject, fMoveTime);

            StartCoroutine(DelayToGuideBuild(root.parent.gameObject, fMoveTime));

            return true;
        }

        // 跳转到收割界面
        public bool MoveToHavrestBuild(int nPos, float fMoveTime = 0.2f)
        {
            // Same as MoveToBuild, but the guide shows the harvest hint for the slot.
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                return false;
            }

            MoveToPos(root.parent.gameObject, fMoveTime);
            StartCoroutine(DelayToGuideHavrest(root.parent.gameObject, fMoveTime));
            return true;
        }
        public void clicksoidler()
        {
            Util.CallGlobalMethod("showbarrackinfo");
        }

        ///////////
        /// 点击收获建筑
        /// 
        ///////
        public void clickHarvestIcon(GameObject obj)
        {
            // The object's name must be the slot number; a name that does not parse gives 0, which
            // is still passed on.
            if(obj != null)
            {
                int nPos;
                int.TryParse(obj.name, out nPos);
                Util.CallGlobalMethod("harvest_res", nPos);               
            }         
        }

        public void guideclickHarvestIcon(GameObject obj)
        {
            // The guide's version of clickHarvestIcon, calling harvest_res_by_buildpos with the
            // parsed slot number.
            if (obj != null)
            {
                int nPos;
                int.TryParse(obj.name, out nPos);
                Util.CallGlobalMethod("harvest_res_by_buildpos", nPos);
            }
        }

        //修理购买  action
        public void clickrepair()
        {
            // Passes the current server time together with a type id read from the name of the
            // repair node's first child. Without children the previous repairname is used again,
            // and a null name parses to 0.
            GameManager game = AppFacade.Instance.GetManager<GameManager>(ManagerName.Game);
            long currstime = game.GetCurServerTime();
            Repair = Util.Get<Transform>(CityTrans, "panel_cityeffect/open/repair").gameObject;
            if (Repair.transform.childCount > 0)
            {
                repairname = Repair.transform.GetChild(0).name;
            }
            int Typeid;
            int.TryParse(repairname, out Typeid);
            Util.CallGlobalMethod("click_build_ef", Typeid, currstime);
        }

        public void clickboxef()
        {
            Debuger.Log("调用宝箱啊+++++++++++++++++++++");
            Util.CallGlobalMethod("click_build_box");
        }

        public void clickitem(GameObject obj)
        {
            Util.CallMethod("ui_anima", "showcollectitemanima", obj, gamemager.GetMousePos());
        }


        public void GuideToClickBuild(GameObject obj, float WaitToNext, float fDelay = 0.2f)
        {
            // Lets the guide tap a building after fDelay and then move on to its next step
            // WaitToNext seconds later.
            StartCoroutine(ClickBuildDelay(obj, WaitToNext, fDelay));
        }

        IEnumerator DelayToGuideBuild(GameObject obj, float fdelay)
        {
            // Waits for the same time given to MoveToPos, then shows the guide on the building.
            yield return new WaitForSeconds(fdelay);
            Guidectr.ShowBuild(obj);
        }

        /// <summary>
        /// The simulated tap goes through BuildCallBack, so its 0.4 second debounce can swallow it
        /// if another tap came just before.
        /// </summary>
        IEnumerator ClickBuildDelay(GameObject obj, float WaitToNext, float fDelay = 0.2f)
        {
            yield return new WaitForSeconds(fDelay);
            BuildCallBack(obj);
            yield return new WaitForSeconds(WaitToNext);
            Util.CallMethod("noviceguide", "ActGuide");
        }

        // 引导中自动跳到收获界面
        public void GuideToClickHavrest(GameObject obj, float fDelay = 0.2f)
        {
            // Lets the guide tap the harvest icon after fDelay and then move on to its next step.
            StartCoroutine(ClickHavrestDelay(obj, fDelay));
        }

        IEnumerator DelayToGuideHavrest(GameObject obj, float fdelay)
        {
            yield return new WaitForSeconds(fdelay);
            Guidectr.ShowBuildHavrest(obj);
        }

        /// <summary>
        /// After the simulated harvest tap the guide step advances after a fixed 0.5 seconds.
        /// </summary>
        IEnumerator ClickHavrestDelay(GameObject obj, float fDelay = 0.2f)
        {
            yield return new WaitForSeconds(fDelay);
            guideclickHarvestIcon(obj);
            yield return new WaitForSeconds(0.5f);
            Util.CallMethod("noviceguide", "ActGuide");
        }

        /// <summary>
        /// Stores the shifted position in vMovePos, resets the zoom to 1 around the screen centre
        /// and then moves that point to the centre using TimeValue.TimeZero and Scale1.Scale.
        /// </summary>
        public void MoveToPos(GameObject obj, float fTime = 0.2f)
        {
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            MoveScr.HandleScale(1f, vCenterScreen);
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, (int)TimeValue.TimeZero, (int)Scale1.Scale);

        }
        /// <summary>
        /// Remembers the current content scale in fStartScale for ResumeScale, zooms to 1.2 and
        /// moves to the building over 0.3 seconds.
        /// </summary>
        public void MapAutoMove(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            fStartScale = MoveScr.content.localScale.x;
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            MoveScr.HandleScale(1.2f, vCenterScreen);
            vCenterPos = MoveScr.ConvertScreenToTilePoint(vCenterScreen);
            vCenterOffsetPos = MoveScr.ConvertScreenToTilePoint(vCenterOffset);
            // Adds the tile distance between the screen centre and vCenterOffset, both converted
            // after the zoom, to the target, so the building ends up offset from the centre
            // instead of on it.
            vMovePos = vCenterPos + vMovePos - vCenterOffsetPos;
            // bCheckOut stays false while zoomed in; ResumeScale sets it back to true.
            MoveScr.bCheckOut = false;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, 0.3f, 1.2f);
        }
        public void MapAutoBack(GameObject obj)
        {
            // Moves back to the building with the same time and scale values MoveToPos uses,
            // without changing the zoom first.
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, (int)TimeValue.TimeZero, (int)Scale1.Scale); ;
        }
        public void ResumeScale(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            // Returns to the scale saved by the last MapAutoMove over 0.3 seconds; without an
            // earlier MapAutoMove that is the default of 1.
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            MoveScr.bCheckOut = true;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, 0.3f, fStartScale);
        }

        /// <summary> 退出地图 </summary>
        public void ExitCity()
        {
            // Init runs first so every cached reference exists even if the city is left before it
            // was entered.
            Init();
            // The rest undoes the entry steps: textures and bundle are released, the guide root
            // and map are hidden, animations and ambient sound polling stop, the guide check is
            // cancelled and the scroll view is reset.
            ReleaseCityMapTexture();
            GameManager.SetGameObjectAct(gamemager.GuideRoot.gameObject, false);
            maproot.gameObject.SetActive(false);
            AnimaScr.StopAnima();
            CancelInvoke("PlaySceneSound");
            mapManager.GuideScr.CancelInvokeFun("checkui");
            MoveScr.ResetData();
        }

        /// <summary> 关闭当前城市动画 </summary>
        public void StopAllAnima()
        {
            if(AnimaScr != null)
            {
                AnimaScr.StopAnima();
            }            
        }

        /// <summary> 打开城市里面动画 </summary>
        public void StartAllAnima()
        {
            if (AnimaScr != null)
            {
                AnimaScr.PlayAnima();
            }
        }

        /// <summary> 重新进城市 </summary>
        public void ReSetCity()
        {
            //删除公告loading
            if (boardParent != null)
            {
                // Destroy with a delay only schedules removal, so the children stay in place
                // during the loop and indexing by i up to childCount visits each one.
                for (int i = 0; i < boardParent.childCount; i++)
                {
                    Transform childtrans = boardParent.GetChild(i);
                    if (childtrans != null)
                    {
                        Destroy(childtrans.gameObject, 1f);
                    }
                }
            }

            //删除公告
            if (boardTxtParent != null)
            {
                for (int i = 0; i < boardTxtParent.childCount; i++)
                {
                    Transform childtrans = boardTxtParent.GetChild(i);
                    if (childtrans != null)
                    {
                        Destroy(childtrans.gameObject, 1f);
                    }
                }
            }

            // ExitCity runs first, then every tracked construction effect is cleared.
            ExitCity();
            RemoveAllBuildAnima();
        }

        /// <summary> 隐藏城市界面 </summary>
        public void HideBuild()
        {
            if (BuildRoot != null)
            {
                BuildRoot.gameObject.SetActive(false);
            }
        }

        public void LoadImage(string strab, string strName, string strPath, Transform trans, Action call)
        {
            // Finds the Image at strPath under trans, loads the sprite into it and calls call once
            // it is loaded; call must not be null.
            Image asset = Util.Get<Image>(trans, strPath);
            imagemager.LoadImage2(strab, strName, asset, ((object[] objarray) => {
                call();
            }));
        }

        public void ReStart(GameObject GuideObj)
        {
            // Run after the new-player sequence: shows the window, bottom and building roots,
            // restarts animation and refresh, logs the end of the sequence and plays music.
            gamemager.WindowRoot.gameObject.SetActive(true);
            gamemager.BottomRoot.gameObject.SetActive(true);
            if (BuildRoot != null)
            {
                BuildRoot.gameObject.SetActive(true);
            }
            if (!bCheckGuide)
            {
                Util.CallMethod("panel_gonggao", "InitData");
            }
            AnimaScr.PlayAnima();
            RefreshBuild();
            //新手动画播放完毕
            Logmager.AddDataToList("NewBieAnimaEnd", string.Empty, "NewBie");
            Util.CallMethod("audio", "playcitybackmusic", GetBackMusic());
            // The guide object is destroyed last, inside a coroutine that also unloads its assets
            // later.
            StartCoroutine(DestroyGuide(GuideObj));
        }

        public void SetMusicCount(int nCount)
        {
            nBackMusic = nCount;
            nBackMusic = 1;
        }

        public int GetBackMusic()
        {
            int nValue = UnityEngine.Random.Range(0, nBackMusic);
           nValue = nValue == 0 ? 1 : nValue;
            return 1;
        }

        IEnumerator DestroyGuide(GameObject obj)
        {
            // Destroy takes effect at the end of the frame, so the unload one second later runs
            // after the guide object is gone.
            Destroy(obj);
            gamemager.SetCurGameState((int)GameState.Game_Playing);            
            yield return new WaitForSeconds(1f);
            Resources.UnloadUnusedAssets();
        }

        /// <summary> 异步加载城市地图背景图资源 </summary>
        public void SetCityMapTexture(Action<object[]> call, params object[] objectarray)
        {
            // 海
            if (m_Ocean != null)
            {
                // Each image loads only if Init found its node; if Init has not run, all five are
                // null and nothing loads.
                Image asset = m_Ocean.GetComponent<Image>();
                imagemager.LoadImage2(strCityTextureAB, "cityocean", asset);
            }
            // 2X2的4张背景图
            if (m_Map1 != null)
            {
                Image asset = m_Map1.GetComponent<Image>();
                imagemager.LoadImage2(strCityTextureAB, "city1", asset);
            }
            if (m_Map2 != null)
            {
                Image asset = m_Map2.GetComponent<Image>();
                imagemager.LoadImage2(strCityTextureAB, "city2", asset);
            }
            if (m_Map4 != null)
            {
                Image asset = m_Map4.GetComponent<Image>();
                imagemager.LoadImage2(strCityTextureAB, "city4", asset);
            }
            if (m_Map5 != null)
            {
                Image asset = m_Map5.GetComponent<Image>();
                // Only the city5 load receives call and objectarray, so call signals that one load
                // and not all five.
                imagemager.LoadImage2(strCityTextureAB, "city5", asset, call, objectarray);
            }          
        }

        /// <summary> 释放城市地图背景图资源 </summary>
        public void ReleaseCityMapTexture()
        {
            // Each image is released under the same name SetCityMapTexture loaded it with, and
            // then the whole strCityTextureAB bundle is dropped; the names must stay in step with
            // the loads.
            if (m_Ocean != null)
            {
                Image asset = m_Ocean.GetComponent<Image>();
                imagemager.RemoveUIpic("cityocean", asset);
            }
            if (m_Map1 != null)
            {
                Image asset = m_Map1.GetComponent<Image>();
                imagemager.RemoveUIpic("city1", asset);
            }
            if (m_Map2 != null)
            {
                Image asset = m_Map2.GetComponent<Image>();
                imagemager.RemoveUIpic("city2", asset);
            }
            if (m_Map4 != null)
            {
                Image asset = m_Map4.GetComponent<Image>();
                imagemager.RemoveUIpic("city4", asset);
            }
            if (m_Map5 != null)
            {
                Image asset = m_Map5.GetComponent<Image>();
                imagemager.RemoveUIpic("city5", asset);
            }

            dbmager.RemoveBundle(strCityTextureAB);
        }

        /// <summary> 更新国家的国旗 </summary>
        public void UpdateDeckFlag()
        {
            // Flag ids above 22 use 99 instead: an id of 5 loads sprite 5, and an id of 30 loads
            // sprite 99.
            int nFlagId = gamemager.GetFlagId() > 22 ? 99 : gamemager.GetFlagId();
            if(m_DeckFlag1 != null)
            {
                Image asset1 = m_DeckFlag1.GetComponent<Image>();
                Image asset2 = m_DeckFlag2.GetComponent<Image>();
                imagemager.LoadImage2(strDeckflagAB, nFlagId.ToString(), asset1);
                // Both flags are switched on together once the second sprite has loaded; until
                // then they keep their current active state.
                imagemager.LoadImage2(strDeckflagAB, nFlagId.ToString(), asset2, (object[] ab) =>
                {
                    if (!m_DeckFlag1.gameObject.activeSelf)
                    {
                        m_DeckFlag1.gameObject.SetActive(true);
                        m_DeckFlag2.gameObject.SetActive(true);
                    }
                });
            }            
        }

        private ScrollViewCityMap MoveScr;
        private Vector3 vMovePos = Vector3.zero;///移动坐标
        GameObject BuildPre = null;///创建图片
        GameObject build_root = null;
        GameObject buildingEffect = null;
        GameObject buildingLevelupEffect = null;
        Transform CityTrans = null;///城市
        GameObject Repair = null;
        string repairname = null;
        private GameObject citybuildanima=null;

        /// <summary>
        /// Filled only in InitBuild's load callback and searched by every position lookup.
        /// </summary>
        List<RootData> BuildList = new List<RootData>();///建筑列表
        public Transform boardParent;///看板父节点
        public Transform boardTxtParent;///看板父节点
        Transform buildAnimaParent;///建造动画父节点
        NoviceGuideCtr Guidectr;///引导
        Transform BuildRoot;///建筑根节点
        /// <summary>
        /// Records keyed by double, each value a Hashtable that SetBuild reads.
        /// </summary>
        private Hashtable BuildHash;///建筑哈希表
        private Hashtable BuildIndexHash;///建筑序列
        private Hashtable BuildDataHash;///建筑数据
        Transform maproot = null;///地图根节点
        Transform m_DeckFlag1;
        Transform m_DeckFlag2;
        Transform m_Ocean;
        Transform m_Map1;
        Transform m_Map2;
        Transform m_Map4;
        Transform m_Map5;
        float fMapoffset = 256;
        /// <summary>
        /// False until the first SetMapData builds the map; it picks that method's branch and gates
        /// RefreshBuild.
        /// </summary>
        bool bCreateCity = false;///第一次创建城市
        bool bCheckGuide = false;
        Transform[] CenterTrans = null;
        AllAnimaCtr AnimaScr = null;///动画控件
        int nframe = 0;
        private int nSoundCount = 7;
        float fSoundStart = 0.0f;
        float fTimeDelay = 0.0f;
        private int nSoundDelay = 5;
        /// <summary>
        /// Cleared after the first full entry in FirstEnterCity; it limits the tracking event to
        /// once and lets RefreshBuild run before bCreateCity is set.
        /// </summary>
        public bool bFirstEnterCity = true;
        /// <summary>
        /// Shared by GetMemoryInfo and showinfo, each of which clears it.
        /// </summary>
        StringBuilder systemInfo = new StringBuilder();
        Dictionary<int, GameObject> FarmAnima = new Dictionary<int, GameObject>();
        /// <summary>
        /// Positions with the construction effect shown; values are always null.
        /// </summary>
        Dictionary<int, GameObject> BuildAnima = new Dictionary<int, GameObject>();
        int nSelPic = 0;
        /// <summary>
        /// The wanted visibility of the construction effect, read when a pending load arrives.
        /// </summary>
        private bool buildingEffectActive = true;
        Vector4 vCurMapLimit = Vector4.zero;
        Vector3 vCenterPos;
        Vector2 vCenterScreen;
        Vector3 vCenterOffsetPos;
        Vector2 vCenterOffset;
        /// <summary>
        /// Time of the last accepted building tap, for BuildCallBack's 0.4 second debounce.
        /// </summary>
        float fBuildCallTime = 0.0f;
        Vector3 vNextScale = new Vector3(1.01f, 1.02f, 1f);
        float fScaleTime = 0.1f;
        float fRecoveTime = 0.5f;
        /// <summary>
        /// Scale saved by MapAutoMove and restored by ResumeScale.
        /// </summary>
        float fStartScale = 1f;
        float fXMapoffset = 0.22f;
        float fYMapoffset = 0.1f;
        int nBackMusic = 1;

        string strCityTextureAB = "citytexture";
        string strDeckflagAB = "deckflag";

        /// <summary>
        /// Restores fields to their starting values and replaces the lists and dictionaries with
        /// new empty ones. With maproot null the next Init searches for the nodes again; scene
        /// objects are not destroyed here.
        /// </summary>
        public override void Reset()
        {
            MoveScr = null;
            vMovePos = Vector3.zero;
            BuildPre = null;
            build_root = null;
            buildingEffect = null;
            buildingLevelupEffect = null;
            CityTrans = null;
            Repair = null;
            repairname = null;
            citybuildanima = null;
            boardParent = null;
            boardTxtParent = null;
            buildAnimaParent = null;
            Guidectr = null;
            BuildList = new List<RootData>();
            BuildRoot = null;
            BuildHash = null;
            BuildIndexHash = null;
            BuildDataHash = null;
            maproot = null;
            m_DeckFlag1 = null;
            m_DeckFlag2 = null;
            fMapoffset = 256;
            bCreateCity = false;
            bCheckGuide = false;
            CenterTrans = null;
            AnimaScr = null;
            nSoundCount = 7;
            nSoundDelay = 5;
            bFirstEnterCity = true;
            nframe = 0;
            systemInfo = new StringBuilder();
            fSoundStart = 0.0f;
            fTimeDelay = 0.0f;
            FarmAnima = new Dictionary<int, GameObject>();
            BuildAnima = new Dictionary<int, GameObject>();
            nSelPic = 0;
            vCurMapLimit = Vector4.zero;
            fBuildCallTime = 0.0f;
            vNextScale = new Vector3(1.01f, 1.02f, 1f);
            fScaleTime = 0.1f;
            fRecoveTime = 0.5f;
            fStartScale = 1f;
            fXMapoffset = 0.22f;
            fYMapoffset = 0.1f;
            nBackMusic = 1;
        }
    };
};
