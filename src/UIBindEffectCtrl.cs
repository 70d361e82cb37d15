/*
 * Loads a particle prefab from an asset bundle, parents it to this object, and plays or hides it
 * as UpdateData asks. Nothing happens in small-picture mode, and loading needs IsOptimize to pass
 * for lowest_level. When destroy_delay_sec is positive, Update destroys the instance that many
 * seconds after its last play. When it is zero or less, Update instead matches the effect to the
 * level check: it destroys the effect when the check fails and loads it when the check passes.
 * loadLock blocks a second bundle request while one is pending.
 */
using System.Timers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class UIBindEffectCtrl : UIBindChildBase
{
    protected GameObject effect = null;
    protected float last_use_time = 0.0f;
    public float destroy_delay_sec = 30.0f;
    protected string abName = null;
    protected string effectName = null;
    protected string uiName = null;
    protected bool bPlay = false;
    protected bool loadLock = false;
    /// <summary>
    /// Performance level handed to GameManager.IsOptimize in each check that decides whether the
    /// effect may exist.
    /// </summary>
    public Phone_Performance_Level lowest_level = Phone_Performance_Level.LEVEL_512M;
    private GameManager gamemager;

    void Awake()
    {
        if (gamemager == null)
        {
            // Fetched in Awake. Update and UpdateData use it without a null check, so the manager
            // must be available by then.
            gamemager = AppFacade.Instance.GetManager<GameManager>("GameManager");
        }
    }
    void Update()
    {
        if (gamemager.bUseSmallPic) return; //低配模式下不显示粒子特效
        if (destroy_delay_sec > 0.0f)
        {
            if (effect != null)
            {
                // For example, a delay of 30 s with the last play at 10 s destroys the effect once
                // Time.time passes 40. The destroyed reference then compares equal to null, so the
                // next play reloads it.
                if (Time.time - last_use_time > destroy_delay_sec)
                {
                    UnityEngine.Object.Destroy(effect);
                    Resources.UnloadUnusedAssets();
                }
            }
        }
        if (destroy_delay_sec <= 0.0f)
        {
            if (effect != null)
            {
                if (!gamemager.IsOptimize(lowest_level)) //性能判断，如果不是高端机型，则隐藏特效
                {
                    effect.SetActive(false);
                    UnityEngine.Object.Destroy(effect);
                    Resources.UnloadUnusedAssets();
                    effect = null;
                }
            }
            else
            {
                // Only possible after UpdateData has stored the bundle and effect names, and while
                // the level check passes.
                if (abName != null && effectName != null && gamemager.IsOptimize(lowest_level))
                {
                    LoadEffect();
                }

            }
        }
    }
    void UpdateData(object data)
    {
        if (gamemager.bUseSmallPic) return; //低配模式下不显示粒子特效
        Hashtable param = data as Hashtable;
        // "play", "ab" and "effect" are all required. Otherwise the call is ignored and the
        // previously stored names remain.
        if (!param.ContainsKey("play"))
        {
            return;
        }
        if (!param.ContainsKey("ab") || !param.ContainsKey("effect"))
        {
            return;
        }
        abName = System.Convert.ToString(param["ab"]);
        effectName = System.Convert.ToString(param["effect"]);
        bPlay = System.Convert.ToBoolean(param["play"]);
        // Reset on each call, so when "uiname" is absent the rename in LoadEffect is skipped.
        uiName = string.Empty;
        
        if (param.ContainsKey("uiname"))
        {
            uiName = System.Convert.ToString(param["uiname"]);
        }

        if (!gamemager.IsOptimize(lowest_level)) //性能判断，如果不是高端机型，则隐藏特效
        {
            return;
        }
        if (effect == null)
        {
            LoadEffect();
        }
        else
        {
            effect.name = uiName;
            if (bPlay)
            {
                // Turning the effect off then on restarts its particles, so repeated plays show
                // again. Setting last_use_time postpones the timed destroy.
                effect.SetActive(false);
                effect.SetActive(true);
                last_use_time = Time.time;
            }
            else
            {
                effect.SetActive(false);
            }
        }
    }
    protected void LoadEffect()
    {
        if (abName == null || effectName == null)
        {
            return;
        }
        // A request is already pending, so its callback will use the names and play state current
        // when it runs.
        if (loadLock)
        {
            return;
        }
        DBManager dbMgr = LuaHelper.GetDBManager();
        if (dbMgr != null)
        {
            // Set before the request and cleared in the callback after the instance is set up.
            loadLock = true;
            dbMgr.SetDBCtr(DBCtrlType.Type_Get, abName, null, null, delegate(AssetBundle ab)
            {
                GameObject go = ab.LoadAsset<GameObject>(effectName);
                if (go != null)
                {
                    // The prefab is instantiated rather than used directly, and the loaded asset
                    // reference is dropped before unused assets are unloaded.
                    effect = UnityEngine.Object.Instantiate(go) as GameObject;
                    go = null;
                    Resources.UnloadUnusedAssets();
                }
                if (effect != null)
                {
                    if (uiName != string.Empty)
                    {
                        effect.name = uiName;
                    }
                    // Zero local position and unit local scale place the effect exactly on this UI
                    // element.
                    effect.transform.parent = transform;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    if (bPlay)
                    {
                        effect.SetActive(false);
                        effect.SetActive(true);
                        last_use_time = Time.time;
                    }
                    else
                    {
                        effect.SetActive(false);
                    }
                }
                loadLock = false;
            }, true);
        }
    }

}
