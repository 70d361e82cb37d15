using System;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Shared helpers: child lookup by path, PlayerPrefs, the log, and calls into Lua.
    /// </summary>
    public static class Util
    {
        public static GameManager gamemager;

        /// <summary>
        /// The component T on the child at path under root, or null when root, child or component
        /// is absent.
        /// </summary>
        public static T Get<T>(GameObject root, string path) where T : Component
        {
            return root == null ? null : Get<T>(root.transform, path);
        }

        public static T Get<T>(Component root, string path) where T : Component
        {
            if (root == null)
            {
                return null;
            }
            Transform child = root.transform.Find(path);
            return child == null ? null : child.GetComponent<T>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void RemoveData(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Logs msg when bShow is set, as an error when bError is set. The colour tag is for the
        /// editor console and is left out here. Safe on any thread.
        /// </summary>
        public static void Log(object msg, bool bShow = true, bool bError = false, string colorTag = null)
        {
            if (!bShow)
            {
                return;
            }
            if (bError)
            {
                Debug.LogError(msg);
            }
            else
            {
                Debug.Log(msg);
            }
        }

        public static void Log(string msg, string info)
        {
            Log(msg + info);
        }

        public static void LogError(object msg, bool bShow = true)
        {
            Log(msg, bShow, true);
        }

        /// <summary>
        /// A log line meant for the server: it goes to LogManager's list (and so to the log).
        /// </summary>
        public static void LogServer(string msg, bool bShow = true, bool bError = false, string colorTag = null)
        {
            LogManager log = AppFacade.Instance.GetManager<LogManager>("LogManager");
            if (log != null)
            {
                log.AddDataToList("log", msg, "server");
            }
            else
            {
                Log(msg, bShow, bError, colorTag);
            }
        }

        /// <summary>
        /// Calls the Lua function module.func; its results, or null when it does not exist.
        /// </summary>
        public static object[] CallMethod(string module, string func, params object[] args)
        {
            return CallGlobalMethod(module + "." + func, args);
        }

        public static object[] CallGlobalMethod(string func, params object[] args)
        {
            LuaManager lua = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            if (lua == null)
            {
                return null;
            }
            return lua.CallFunction(func, args);
        }

        public static void ClearMemory()
        {
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }
    }
}
