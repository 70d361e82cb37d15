using UnityEngine;
using LuaInterface;

namespace LuaFramework
{
    /// <summary>
    /// Owns the Lua state: creates it with the LuaLoader and the bindings, loads the Lua bundle
    /// through the loader, runs files and calls Lua functions by name for the other managers.
    /// </summary>
    public class LuaManager : Base
    {
        private LuaState lua;
        private LuaLoader loader;

        void Awake()
        {
            InitLua();
        }

        /// <summary>
        /// A new state after Close or Reset keeps the loader, with the Lua bundles already set.
        /// </summary>
        void InitLua()
        {
            if (loader == null)
            {
                loader = new LuaLoader();
            }
            lua = new LuaState();
            LuaBinder.Bind(lua);
        }

        /// <summary>
        /// Loads the "lua" bundle as the base script bundle; the loader then starts the update check.
        /// </summary>
        public void InitLuaBundle()
        {
            loader.AddBaseLuaBundle("lua");
        }

        public void InitStart()
        {
            if (lua == null)
            {
                InitLua();
            }
        }

        /// <summary>
        /// Starts the game scripts: runs Main.lua, then its global function Main.
        /// </summary>
        public void RunGameLua()
        {
            DoFile("Main");
            CallFunction("Main");
        }

        public void DoFile(string filename)
        {
            lua.DoFile(filename);
        }

        public void DoFileByByte(string filename, byte[] data)
        {
            lua.LuaLoadBuffer(data, filename);
        }

        public void SetFileData(string filename, byte[] data)
        {
            loader.AddFileByte(filename, data);
        }

        public void ClearLuaBundle()
        {
            loader.SetLuaBundle(null);
        }

        public void SetLuaBundle(AssetBundle ab)
        {
            loader.SetLuaBundle(ab);
        }

        /// <summary>
        /// Calls a global Lua function or a "module.func" path; returns its results, or null when
        /// there is no such function.
        /// </summary>
        public object[] CallFunction(string funcName, params object[] args)
        {
            LuaFunction func = lua == null ? null : lua.GetFunction(funcName, false);
            if (func == null)
            {
                return null;
            }
            try
            {
                return func.Call(args);
            }
            finally
            {
                func.Dispose();
            }
        }

        public void Close()
        {
            if (lua != null)
            {
                lua.Dispose();
                lua = null;
            }
        }

        public override void Reset()
        {
            Close();
            InitLua();
        }

        void OnDestroy()
        {
            Close();
        }
    }
}
