/*
 * Supplies Lua source to the Lua runtime. It registers itself as the LuaFileUtils instance and
 * takes the bundle mode from AppConst. Bundles are fetched through the DBManager; when one arrives
 * it is installed and GameManager is told to start its update check.
 */
using UnityEngine;
using System;
using LuaInterface;

namespace LuaFramework
{
    public class LuaLoader : LuaFileUtils
    {
        public LuaLoader()
        {
            instance = this;
            beZip = AppConst.LuaBundleMode;
        }

        /// <summary>
        /// Fetched lazily from the facade and cached for the loader's lifetime.
        /// </summary>
        DBManager dbmanger;
        DBManager DB
        {
            get
            {
                if (dbmanger == null)
                {
                    dbmanger = AppFacade.Instance.GetManager<DBManager>("DBManager");
                }
                return dbmanger;
            }
        }
        UpdateManager updatemager;
        UpdateManager Updatemag
        {
            get
            {
                if (updatemager == null)
                {
                    updatemager = AppFacade.Instance.GetManager<UpdateManager>("UpdateManager");
                }
                return updatemager;
            }
        }

        public void AddBaseLuaBundle(string bundleName)
        {
            DB.SetDBCtr(DBCtrlType.Type_Get, bundleName, null, null, (AssetBundle data) =>
            {
                SetBaseLuaBundle(data);
                AppFacade.Instance.GetManager<GameManager>("GameManager").StartCheckUpdate();
            }, true);
        }

        public void AddBundle(string bundleName)
        {
            // Only the first call loads a Lua bundle; later calls return while GetLuaAb returns
            // one.
            if (GetLuaAb() != null)
                return;
            DB.SetDBCtr(DBCtrlType.Type_Get, bundleName, null, null, (AssetBundle data) =>
            {
                SetLuaBundle(data);
                AppFacade.Instance.GetManager<GameManager>("GameManager").StartCheckUpdate();
            }, true);
        }

        public void AddFileByte(string strName, Byte[] FileData)
        {
            SetFileData(strName, FileData);

        }
        
        public override byte[] ReadFile(string fileName)
        {
            return base.ReadFile(fileName);
        }
    }
}
