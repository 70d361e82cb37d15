/*
 * Plays or stops a cutscene found by name under the game manager's cutscene root. When the name is
 * not there, it loads the cached "cutscene" bundle through DBManager, instantiates the prefab
 * under that root and plays or stops it. Each request stores guide settings under the cutscene's
 * name, and those settings are handed to the Lua novice guide when the cutscene finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CinemaDirector;
using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// 管理过场动画和镜头动画
    /// </summary>
    public class CutsceneManager : MonoBehaviour
    {
        /// <summary>
        /// Filled on the first read of GameMgr through AppFacade's "GameManager" lookup and reused
        /// after that.
        /// </summary>
        private GameManager _GameMgr;
        public GameManager GameMgr
        {
            get
            {
                if (_GameMgr == null)
                {
                    _GameMgr = AppFacade.Instance.GetManager<GameManager>("GameManager");
                }

                return _GameMgr;
            }
        }

        /// <summary>
        /// Holds the latest guide settings for each cutscene name. Every playCutscene call
        /// overwrites the entry, stop requests included, and nothing removes entries.
        /// </summary>
        private Dictionary<string, GuideParam> m_CutsceneFinishedGuideMap = new Dictionary<string, GuideParam>();

        /// <summary>
        /// 播放过场动画(典型是根节点下有Cutscene组件, 有Play和Stop两个方法)
        /// </summary>
        public void playCutscene(string cs_name, bool bPlay = true, int guideIndex = -1, bool un_pause = false, bool check_network_ok = false)
        {
            GuideParam gp;
            gp.guideIndex = guideIndex;
            gp.un_pause = un_pause;
            gp.check_network_ok = check_network_ok;
            m_CutsceneFinishedGuideMap[cs_name] = gp;

            Cutscene cutscene = Util.Get<Cutscene>(GameMgr.CutsceneRoot.transform, cs_name);
            if(cutscene != null)
            {
                if (bPlay)
                {
                    cutscene.gameObject.SetActive(true);
                    cutscene.Play();
                    // Removing the handlers before adding them means a cutscene played several
                    // times gets each handler once, so the guide resumes once per finish.
                    cutscene.CutsceneFinished -= onStaticCutsceneFinished;
                    cutscene.CutscenePaused -= onCutscenePaused;
                    cutscene.CutsceneFinished += onStaticCutsceneFinished;
                    cutscene.CutscenePaused += onCutscenePaused;
                }
                else
                {
                    cutscene.gameObject.SetActive(false);
                    cutscene.Stop();
                }
            }
            else
            {
                // The load is asynchronous, so the cutscene starts frames later. Its guide entry
                // is already stored.
                createCutscene(cs_name, bPlay);
            }
        }
        public void createCutscene(string name, bool bPlay = false, string ab_Name = "cutscene")
        {
            DBManager dbMgr = LuaHelper.GetDBManager();
            // bCache is true, so the bundle comes from DBManager's bundle cache or its WWW loader,
            // not the SQL table. When the bundle is already cached, the callback may run before
            // this returns.
            dbMgr.SetDBCtr(DBCtrlType.Type_Get, ab_Name.ToLower(), null, null, delegate(AssetBundle ab)
            {
                StartCoroutine(createCutsceneImpl(name, bPlay, ab));
            }
           , true);
        }
        private IEnumerator createCutsceneImpl(string name, bool bPlay, AssetBundle ab)
        {
            // A missing bundle ends here, and the guide is not resumed.
            if (ab == null)
                yield break;

            GameObject prefab = ab.LoadAsset<GameObject>(name);
            yield return 1;
            GameObject cutsceneObj = GameObject.Instantiate(prefab);
            yield return 1;

            // Naming the instance after the asset lets playCutscene find it by name and lets the
            // finish handler look up its guide entry through sc.name.
            cutsceneObj.name = name;
            cutsceneObj.transform.parent = GameMgr.CutsceneRoot.transform;
            cutsceneObj.transform.localPosition = Vector3.zero;
            cutsceneObj.transform.localScale = Vector3.one;

            yield return 1;

            Cutscene cutscene = cutsceneObj.GetComponent<Cutscene>();
            if (cutscene != null)
            {
                if (bPlay)
                {
                    cutsceneObj.SetActive(true);
                    cutscene.Play();
                    cutscene.CutsceneFinished += onCutsceneFinished;
                    cutscene.CutscenePaused += onCutscenePaused;
                }
                else
                {
                    cutsceneObj.SetActive(false);
                    cutscene.Stop();
                }
            }
            else
            {
                // Without a Cutscene component no finish event will come, so the guide resumes
                // right away.
                if (m_CutsceneFinishedGuideMap.ContainsKey(name))
                {
                    ResumeGuide(m_CutsceneFinishedGuideMap[name]);
                }
            }

            yield return 0;
        }

        public void ResumeGuide(GuideParam gp)
        {
            // Zero and the default -1 mean there is no guide step, so nothing is called.
            if (gp.guideIndex > 0)
            {
                Util.CallMethod("noviceguide", "ActGuide", gp.guideIndex, gp.un_pause, gp.check_network_ok);
            }
        }

        public void onCutsceneFinished(System.Object sender, CutsceneEventArgs e)
        {
            Debuger.Log("CutScene end!!!!!!!!!");
            Cutscene sc = (Cutscene)sender;
            if (sc != null)
            {
                sc.StopFastForward();

                if (m_CutsceneFinishedGuideMap.ContainsKey(sc.name))
                {
                    ResumeGuide(m_CutsceneFinishedGuideMap[sc.name]);
                }
                // Created cutscenes are destroyed after finishing, so the next request for the
                // name loads the bundle again.
                GameObject.Destroy(sc.gameObject);
            }
        }

        /// <summary>
        /// Handles cutscenes that were already under the root. It resumes the guide the same way
        /// but keeps the object for reuse.
        /// </summary>
        public void onStaticCutsceneFinished(System.Object sender, CutsceneEventArgs e)
        {
            Cutscene sc = (Cutscene)sender;
            if (sc != null)
            {
                sc.StopFastForward();

                if (m_CutsceneFinishedGuideMap.ContainsKey(sc.name))
                {
                    ResumeGuide(m_CutsceneFinishedGuideMap[sc.name]);
                }
            }
        }
        public void onCutscenePaused(System.Object sender, CutsceneEventArgs e)
        {
            Debuger.Log("CutScene Paused!!!!!!!!!");
        }
    } // class CutSceneManager
} // namespace LuaFramework
