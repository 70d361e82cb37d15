using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LuaFramework
{
    /// <summary>
    /// Loads sprites and textures from asset bundles (through DBManager) into images. Atlas bundles
    /// loaded with LoadDependImage stay; the other image bundles are released by ClearAllUiPic.
    /// </summary>
    public class ImageManger : Base
    {
        private HashSet<string> DependList = new HashSet<string>();
        private List<string> PicABList = new List<string>();

        public void LoadDependImage(string strAB, Action call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, (AssetBundle ab) => {
                DependList.Add(strAB);
                if (call != null)
                {
                    call();
                }
            }, true);
        }

        /// <summary>
        /// Installs a reloaded atlas bundle (the hot-updated "ui3").
        /// </summary>
        public void SetABToDependImage(AssetBundle ab)
        {
            DependList.Add(ab.name);
        }

        public void LoadImageAb(string strAB, string strPic, Action call)
        {
            LoadAB(strAB, (AssetBundle ab) => {
                if (call != null)
                {
                    call();
                }
            });
        }

        /// <summary>
        /// Puts the sprite strPic of bundle strAB into img, then calls call(args).
        /// </summary>
        public void LoadImage2(string strAB, string strPic, Image img, Action<object[]> call = null, params object[] args)
        {
            LoadAB(strAB, (AssetBundle ab) => {
                if (ab != null && img != null)
                {
                    img.sprite = ab.LoadAsset<Sprite>(strPic);
                }
                if (call != null)
                {
                    call(args);
                }
            });
        }

        public void RemoveUIpic(string strPic, Image img)
        {
            if (img != null)
            {
                img.sprite = null;
            }
        }

        /// <summary>
        /// Puts the map texture strMap (bundle "maptexture") on mat.
        /// </summary>
        public void LoadTexture(string strMap, Material mat, Action call)
        {
            LoadAB("maptexture", (AssetBundle ab) => {
                if (ab != null && mat != null)
                {
                    mat.mainTexture = ab.LoadAsset<Texture>(strMap);
                }
                if (call != null)
                {
                    call();
                }
            });
        }

        public void ClearAllUiPic()
        {
            foreach (string strAB in PicABList)
            {
                if (!DependList.Contains(strAB))
                {
                    dbmager.RemoveBundle(strAB);
                }
            }
            PicABList.Clear();
        }

        private void LoadAB(string strAB, Action<AssetBundle> call)
        {
            if (!PicABList.Contains(strAB))
            {
                PicABList.Add(strAB);
            }
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, call, true);
        }

        public override void Reset()
        {
            DependList.Clear();
            PicABList.Clear();
        }
    }
}
