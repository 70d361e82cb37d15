using System;
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Creates the game's panels and city prefabs from asset bundles (bundle and prefab share the
    /// name). A panel gets a LuaBehaviour, so the Lua module of its name drives it.
    /// </summary>
    public class PanelManager : Base
    {
        private List<GameObject> PanelList = new List<GameObject>();

        /// <summary>
        /// Creates the panel strName hidden under the window root; nFun is its UI type.
        /// </summary>
        public void CreatePanelObj(string strName, int nFun, Action call)
        {
            LoadPrefab(strName, (GameObject obj) => {
                if (obj != null)
                {
                    obj.name = strName;
                    obj.transform.SetParent(gamemager.WindowRoot, false);
                    obj.AddComponent<LuaBehaviour>().SetUiType((byte)nFun);
                    obj.SetActive(false);
                    PanelList.Add(obj);
                }
                if (call != null)
                {
                    call();
                }
            });
        }

        public void LoadCityBuildBoard(string strName, Action<GameObject> call)
        {
            LoadPrefab(strName, call);
        }

        public void LoadCityRoot(string strName, Action<GameObject> call)
        {
            LoadPrefab(strName, call);
        }

        /// <summary>
        /// True while a panel is shown.
        /// </summary>
        public bool CheckUIActive()
        {
            foreach (GameObject obj in PanelList)
            {
                if (obj != null && obj.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        public void ClearAllUI()
        {
            foreach (GameObject obj in PanelList)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            PanelList.Clear();
        }

        /// <summary>
        /// A new instance of the prefab strName from the bundle of that name, or null.
        /// </summary>
        private void LoadPrefab(string strName, Action<GameObject> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strName, null, null, (AssetBundle ab) => {
                GameObject prefab = ab == null ? null : ab.LoadAsset<GameObject>(strName);
                call(prefab == null ? null : Instantiate(prefab));
            }, true);
        }

        public override void Reset()
        {
            ClearAllUI();
        }
    }
}
