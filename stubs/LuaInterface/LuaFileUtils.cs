// Stand-in for tolua's LuaFileUtils, with the project's additions (Lua bundles, files set in memory).
// A Lua file is looked for in memory first, then in the Lua bundles (entries "name.lua" or
// "name.lua.bytes"), then in the folder Application.dataPath/Lua.
using System;
using System.Collections.Generic;
using System.IO;
using KeraLua;
using UnityEngine;

namespace LuaInterface
{
    public class LuaFileUtils
    {
        protected static LuaFileUtils instance;

        public static LuaFileUtils Instance
        {
            get { return instance ??= new LuaFileUtils(); }
        }

        public bool beZip = false;
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        AssetBundle baseBundle, luaBundle;

        public void SetBaseLuaBundle(AssetBundle ab) { baseBundle = ab; }
        public void SetLuaBundle(AssetBundle ab) { luaBundle = ab; }
        public AssetBundle GetLuaAb() { return luaBundle; }
        public void SetFileData(string name, byte[] data) { files[LuaName(name)] = data; }

        internal static string LuaName(string name) => name.EndsWith(".lua") ? name : name + ".lua";

        public virtual byte[] ReadFile(string fileName)
        {
            fileName = LuaName(fileName);
            if (files.TryGetValue(fileName, out byte[] b)) return b;
            foreach (AssetBundle ab in new[] { luaBundle, baseBundle })
            {
                if (ReferenceEquals(ab, null)) continue;
                b = ab.LoadAsset<TextAsset>(fileName)?.bytes ?? ab.LoadAsset<TextAsset>(fileName + ".bytes")?.bytes;
                if (b != null) return b;
            }
            string path = Path.Combine(Application.dataPath, "Lua", fileName);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        // The `require` searcher: "a.b" is the file "a/b.lua".
        internal static int Searcher(IntPtr L)
        {
            Lua l = LuaDLL.S(L);
            string name = ToLua.ToStr(l, 1);
            byte[] b = Instance.ReadFile(name.Replace('.', '/'));
            if (b == null)
            {
                ToLua.PushStr(l, "\n\tno file '" + name + ".lua' in LuaFileUtils");
                return 1;
            }
            if (l.LoadBuffer(b, "@" + name + ".lua") != LuaStatus.OK) return LuaDLL.luaL_error(L, ToLua.ToStr(l, -1));
            ToLua.PushStr(l, name);
            return 2;
        }
    }
}
