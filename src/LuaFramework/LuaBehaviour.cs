/*
 * Bridges a UI GameObject to a Lua module named after it, forwarding Unity lifecycle callbacks and
 * clicks through Util.CallMethod with the GameObject's name as the module name. Lua registers
 * Button and Slider handlers, which are kept in dictionaries. Registering a key again replaces its
 * listeners, and ClearClick can dispose every stored LuaFunction. Child animation components are
 * collected once in Awake and driven by PlayAnima, Enable and Disable. Effect prefabs are
 * instantiated from Resources and cached by path until a timed destroy drops them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using LuaInterface;

namespace LuaFramework
{
    public class LuaBehaviour : Base
    {
        string data = null;
        Dictionary<string, LuaFunction> buttons = new Dictionary<string, LuaFunction>();
        Dictionary<string, LuaFunction> Sliders = new Dictionary<string, LuaFunction>();
        Dictionary<string, GameObject> EffectList = new Dictionary<string, GameObject>();

        UIAnimCommpont UIAnimaScr = null;
        UIAnimCommpont[] ChildUIAnimaScr = null;

        /// <summary>
        /// A type tag stored for Lua through SetUiType and GetUIType; nothing else here reads it.
        /// </summary>
        byte nUiType = 0;


        protected void Awake()
        {
            // Collected once. GetComponentsInChildren without includeInactive skips children that
            // are inactive at Awake, and components added later are never seen.
            ChildUIAnimaScr = gameObject.GetComponentsInChildren<UIAnimCommpont>();
            Util.CallMethod(name, "Awake", gameObject);
        }


        public void PlayAnima(string strName)
        {
            if (ChildUIAnimaScr != null)
            {
                int nIndex = 0;
                for (nIndex = 0; nIndex < ChildUIAnimaScr.Length; nIndex++)
                {
                    // Only the first child whose GameObject name equals strName plays.
                    if (ChildUIAnimaScr[nIndex].name.Equals(strName))
                    {
                        ChildUIAnimaScr[nIndex].PlayAnima();
                        break;
                    }
                }
            }
        }

        public void SetEffect(string strName, Transform Parent, float fDestroyTime = 0)
        {
            GameObject go = null;
            // A cached effect is reused and re-parented rather than instantiated again.
            if (EffectList.ContainsKey(strName))
            {
                go = EffectList[strName];
            }
            else
            {
                var prefab = Resources.Load(strName) as GameObject;

                go = GameObject.Instantiate(prefab);
                EffectList.Add(strName, go);
            }

            go.transform.SetParent(Parent);
            go.transform.localPosition = new Vector3(0, 0, -40);
            go.transform.localScale = Vector3.one;
            // With a positive delay, the instance is destroyed later but dropped from the cache
            // now, so the next call with the same name instantiates a fresh copy. With 0, the
            // instance stays cached.
            if (fDestroyTime > 0)
            {
                UnityEngine.GameObject.Destroy(go, fDestroyTime);
                EffectList.Remove(strName);
            }

        }


        public void SetUiType(byte nType)
        {
            nUiType = nType;
        }
        public byte GetUIType() { return nUiType; }

        protected void Start()
        {
            Util.CallMethod(name, "Start");
            // After the module's own Start runs, the Lua noviceguide module's checkwait is called
            // with this panel's name.
            Util.CallMethod("noviceguide", "checkwait", name);
        }

        protected void OnClick()
        {
            Util.CallMethod(name, "OnClick");
        }

        protected void OnClickEvent(GameObject go)
        {
            Util.CallMethod(name, "OnClick", go);
        }

        void onAlphaValueChange(float fValue) {
            Util.CallMethod(name, "Valuechange", fValue);
        }

        /// <summary>
        /// Keyed by the GameObject's name. A second registration under the same name replaces the
        /// stored function and clears that Button's listeners before adding the new one, so only
        /// one handler from here stays on it. A Button component must be on go.
        /// </summary>
        public void AddClick(GameObject go, LuaFunction luafunc)
        {
            if (go == null || luafunc == null) return;

            if (!buttons.ContainsKey(go.name))
            {
                buttons.Add(go.name, luafunc);
                // The lambda captures go, so the Lua function receives the clicked object.
                go.GetComponent<Button>().onClick.AddListener(() => { luafunc.Call(go); });
            }
            else
            {
                buttons[go.name] = luafunc;
                go.GetComponent<Button>().onClick.RemoveAllListeners();
                go.GetComponent<Button>().onClick.AddListener(() => { luafunc.Call(go); });

            }
            
        }

        // ADD click by parameter list
        public void AddClickByargArray(GameObject go, string strkey, LuaFunction luafunc, params object[] args)
        {
            if (go == null || luafunc == null) return;

            if (!buttons.ContainsKey(strkey))
            {
                buttons.Add(strkey, luafunc);
                go.GetComponent<Button>().onClick.AddListener(() => { luafunc.Call(args); });
            }
            else
            {
                buttons[strkey] = luafunc;
                go.GetComponent<Button>().onClick.RemoveAllListeners();
                go.GetComponent<Button>().onClick.AddListener(() => { luafunc.Call(args); });

            }

        }

        public GameObject AddClick2(Transform parent, string parentPath, string path, LuaFunction luafunc)
        {
            // FindChild resolves path relative to parent. The dictionary key joins parentPath and
            // path, so "Main" and "Btn/Ok" give "Main/Btn/Ok".
            Transform go = parent.FindChild(path);

            string sFullPath = parentPath + "/" + path;

            if (go == null || luafunc == null)
            {
                if (go == null)
                {
                    Util.LogError("add click2 failed, can not find gameobject on path: " + sFullPath, true);
                }
                else if (luafunc == null)
                {
                    Util.LogError("add click2 failed, luafunc == null and path = " + sFullPath, true);
                }

                // Returns null after logging, so the caller can test whether binding succeeded.
                return null;
            }

            if (!buttons.ContainsKey(sFullPath))
            {
                buttons.Add(sFullPath, luafunc);
                go.GetComponent<Button>().onClick.AddListener(() => { luafunc.Call(go.gameObject); });
            }
            else
            {
                buttons[sFullPath] = luafunc;
                go.GetComponent<Button>().onClick.RemoveAllListeners();
                go.GetComponent<Button>().onClick.AddListener(() => { luafunc.Call(go.gameObject); });

            }

            return go.gameObject;

        }

        public GameObject addSliderChange(string path, LuaFunction luafunc)
        {
            // GameObject.Find resolves the path from the scene root and finds only active objects.
            GameObject go = GameObject.Find(path);

            if (go == null || luafunc == null)
            {
                if (go == null)
                {
                    Util.LogError("add scroll failed, can not find gameobject on path: " + path, true);
                }
                else if (luafunc == null)
                {
                    Util.LogError("add scrolll failed, luafunc == null and path = " + path, true);
                }

                return null;
            }

            // A path registered again takes the new function in place of its listeners, as AddClick
            // does. The entry is stored before the Slider check, so it stays until ClearClick even
            // if that check fails.
            bool again = Sliders.ContainsKey(path);
            Sliders[path] = luafunc;

            Slider scr = go.GetComponent<Slider>();

            if (scr == null) {
                Util.LogError("add scrolll failed, GetComponent<Slider>() == null" + path, true);
                return null;
            }

            if (again)
            {
                scr.onValueChanged.RemoveAllListeners();
            }
            // The Lua function receives the slider's GameObject and its new value.
            scr.onValueChanged.AddListener((v) => { luafunc.Call(go, v); });

            return go;

        }

        //删除某个按键
        public void RemoveClick(GameObject go) {
            if (go == null) return;
            LuaFunction func = null;
            // The stored function is disposed and dropped, and the Button's listeners with it.
            if (buttons.TryGetValue(go.name, out func)) {
                go.GetComponent<Button>().onClick.RemoveAllListeners();
                func.Dispose();
                func = null;
                buttons.Remove(go.name);
            }
        }

        //清理有关按键的缓存与解除绑定逻辑
        public void ClearClick() {
            foreach (var de in buttons) {
                if (de.Value != null)
                    de.Value.Dispose();
            }
            buttons.Clear();

            foreach (var de in Sliders)
            {
                if (de.Value != null)
                    de.Value.Dispose();
            }
            Sliders.Clear();
        }

        /// <summary>
        /// Asks the Lua module to run its own Disable function, whereas the C# Disable below only
        /// hides child animations.
        /// </summary>
        public void CloseUI()
        {
            Util.CallMethod(name, "Disable");
        }

        /// <summary>
        /// Plays the hide animation on each cached child without deactivating the GameObject;
        /// Enable does the reverse and also activates it.
        /// </summary>
        public void Disable()
        {
            if (ChildUIAnimaScr != null)
            {
                for (int nIndex = 0; nIndex < ChildUIAnimaScr.Length; nIndex++)
                {
                    if (ChildUIAnimaScr[nIndex] != null)
                    {
                        ChildUIAnimaScr[nIndex].HideAnima();
                    }
                }
            }
        }

        public void Enable()
        {
            if (ChildUIAnimaScr != null)
            {
                for (int nIndex = 0; nIndex < ChildUIAnimaScr.Length; nIndex++)
                {
                    if (ChildUIAnimaScr[nIndex] != null)
                    {
                        ChildUIAnimaScr[nIndex].PlayAnima();
                    }
                }
            }
            gameObject.SetActive(true);
        }
        public void Free()
        {
            // Destroy triggers OnDestroy, which calls clearUI again, so the Lua clearUI runs twice
            // on this path.
            Util.CallMethod(name, "clearUI");
            gameObject.SetActive(false);
            GameObject.Destroy(gameObject);

        }

        protected void OnDestroy()
        {
            // Handlers are disposed before the Lua module clears the UI. Unused assets are then
            // unloaded and a garbage collection is forced.
            ClearClick();          
            Util.CallMethod(name, "clearUI");
            Resources.UnloadUnusedAssets();
            GC.Collect();
            Debuger.Log("~" + name + " was destroy!");
        }


    }
}
