// Stand-in for tolua's LuaState: one Lua 5.4 state (KeraLua) with the class tables that the wraps
// register (BeginModule/BeginClass/RegFunction/RegVar/RegConstant), module tables that resolve any
// other .NET namespace and type by reflection, `require` through LuaFileUtils, and protected calls only.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();

        internal Lua L;
        internal int apiRef;
        // Keeps every delegate handed to Lua alive.
        readonly List<KeraLua.LuaFunction> keep = new List<KeraLua.LuaFunction>();
        readonly Stack<string> modules = new Stack<string>();
        internal readonly Dictionary<Type, int> classRefs = new Dictionary<Type, int>();
        // Objects pushed to Lua, by id; the userdata of each id is kept in a weak Lua table.
        internal readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        internal readonly Dictionary<object, int> objectIds = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        internal int nextId = 1;
        internal int depth;
        bool closing;

        const string Boot = @"
local MARK, invoke, rindex, rnewindex, sindex, snewindex, resolve, gc, tostr, searcher, typeof_, log = ...
local rawget, rawset, setmetatable, error = rawget, rawset, setmetatable, error
local function chk(a, ...) if a == MARK then error((...), 2) end return a, ... end
local function W(f) return function(...) return chk(f(...)) end end
invoke, rindex, rnewindex, sindex, snewindex, resolve, gc, tostr, searcher, typeof_, log =
  W(invoke), W(rindex), W(rnewindex), W(sindex), W(snewindex), W(resolve), W(gc), W(tostr), W(searcher), W(typeof_), W(log)
local api = { wrap = W, traceback = debug.traceback, ubox = setmetatable({}, {__mode = 'v'}), groups = {}, types = {} }
local function call(o, ...) return o:Invoke(...) end
api.objmt = {__index = rindex, __newindex = rnewindex, __gc = gc, __tostring = tostr, __call = call}
function api.get(t, k) return t[k] end
function api.mkcall(id) return function(...) return invoke(id, ...) end end
function api.mkns(path, t)
  return setmetatable(t or {}, {__index = function(t, k)
    local v = resolve(path, k) if v ~= nil then rawset(t, k, v) end return v end})
end
local function statics(t, id)
  local mt = getmetatable(t) or {}
  mt.__index = mt.__index or function(t, k) return sindex(id, k) end
  mt.__newindex = mt.__newindex or function(t, k, v) snewindex(id, k, v) end
  mt.__call = function(t, ...) return t.New(...) end
  rawset(t, '.tid', id)
  return setmetatable(t, mt)
end
function api.mktype(id) return statics({}, id) end
-- A class member along the base chain: its value, or its getter; and its setter.
local function getmember(cls, k)
  local c = cls
  repeat
    local v = rawget(c, k) if v ~= nil then return v end
    local g = rawget(c, '.get')[k] if g then return nil, g end
    c = rawget(c, '.base')
  until not c
end
local function setmember(cls, k)
  local c = cls
  repeat
    local s = rawget(c, '.set')[k] if s then return s end
    c = rawget(c, '.base')
  until not c
end
function api.mkclass(cls, base, id)
  rawset(cls, '.get', {}) rawset(cls, '.set', {}) rawset(cls, '.base', base)
  cls.__index = function(o, k)
    local v, g = getmember(cls, k)
    if v ~= nil then return v elseif g then return g(o) end
    return rindex(o, k)
  end
  cls.__newindex = function(o, k, v)
    local s = setmember(cls, k) if s then return s(o, v) end
    return rnewindex(o, k, v)
  end
  cls.__gc, cls.__tostring, cls.__call = gc, tostr, call
  setmetatable(cls, {
    __index = function(t, k)
      local v, g = getmember(cls, k)
      if v ~= nil then return v elseif g then return g(t) end
      return sindex(id, k)
    end,
    __newindex = function(t, k, v)
      local s = setmember(cls, k) if s then return s(t, v) end
      return snewindex(id, k, v)
    end})
  statics(cls, id)
end
function typeof(t)
  if type(t) == 'table' and rawget(t, '.tid') then return typeof_(rawget(t, '.tid')) end
  return nil
end
function print(...)
  local t = table.pack(...)
  for i = 1, t.n do t[i] = tostring(t[i]) end
  log(table.concat(t, '\t'))
end
api.mkns(nil, _G)
table.insert(package.searchers, 2, searcher)
return api
";

        public LuaState()
        {
            L = new Lua();
            L.Encoding = Encoding.UTF8;
            states[L.Handle] = this;
            L.CheckStack(20);
            if (L.LoadString(Boot, "tolua") != LuaStatus.OK) throw new LuaException(L.ToString(-1));
            L.PushLightUserData(LuaDLL.ErrorMark);
            foreach (LuaCSFunction f in new LuaCSFunction[] { ToLua.Invoke, ToLua.RIndex, ToLua.RNewIndex, ToLua.SIndex,
                ToLua.SNewIndex, ToLua.Resolve, ToLua.Gc, ToLua.Tostring, LuaFileUtils.Searcher, ToLua.TypeOf, ToLua.Log })
                L.PushCFunction(Guard(f));
            if (L.PCall(12, 1, 0) != LuaStatus.OK) throw new LuaException(L.ToString(-1));
            apiRef = L.Ref(LuaRegistry.Index);
        }

        internal static LuaState Get(IntPtr ptr)
        {
            Lua l = Lua.FromIntPtr(ptr);
            return states[l.MainThread.Handle];
        }

        // A C# function as Lua sees it: any exception becomes the error marker and its message.
        internal KeraLua.LuaFunction Guard(LuaCSFunction f)
        {
            KeraLua.LuaFunction g = p =>
            {
                try { return f(p); }
                catch (Exception e) { return LuaDLL.toluaL_exception(p, e); }
            };
            keep.Add(g);
            return g;
        }

        // Pushes api[name].
        internal void PushApi(Lua l, string name)
        {
            l.RawGetInteger(LuaRegistry.Index, apiRef);
            l.GetField(-1, name);
            l.Remove(-2);
        }

        // Calls a bootstrap function (already pushed with its arguments); errors are C# exceptions.
        internal void Call(Lua l, int nargs, int nresults)
        {
            if (l.PCall(nargs, nresults, 0) != LuaStatus.OK)
            {
                string msg = l.ToString(-1);
                l.Pop(1);
                throw new LuaException(msg);
            }
        }

        public void DoFile(string fileName)
        {
            byte[] buffer = LuaFileUtils.Instance.ReadFile(fileName);
            if (buffer == null) throw new LuaException("cannot open " + fileName);
            LuaLoadBuffer(buffer, LuaFileUtils.LuaName(fileName));
        }

        // Runs a chunk given as bytes, with a traceback on error.
        public void LuaLoadBuffer(byte[] buffer, string chunkName)
        {
            Lua l = L ?? throw new LuaException("the LuaState is closed");
            int top = l.GetTop();
            depth++;
            try
            {
                PushApi(l, "traceback");
                if (l.LoadBuffer(buffer, "@" + chunkName) != LuaStatus.OK || l.PCall(0, 0, top + 1) != LuaStatus.OK)
                    throw new LuaException(ToLua.ToStr(l, -1));
            }
            finally
            {
                l.SetTop(top);
                Leave();
            }
        }

        // The function at a global name or a dotted path ("module.func"), or null.
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            int top = L.GetTop();
            L.PushGlobalTable();
            foreach (string part in name.Split('.'))
            {
                if (L.Type(-1) != LuaType.Table && L.Type(-1) != LuaType.UserData) { L.PushNil(); break; }
                PushApi(L, "get");
                L.PushCopy(-2);
                ToLua.PushStr(L, part);
                if (L.PCall(2, 1, 0) != LuaStatus.OK) { L.Pop(1); L.PushNil(); break; }
            }
            LuaFunction f = L.Type(-1) == LuaType.Function ? new LuaFunction(this, L.Ref(LuaRegistry.Index)) : null;
            L.SetTop(top);
            if (f == null && beLogMiss) UnityEngine.Debug.Log("Lua function " + name + " not exists");
            return f;
        }

        public void BeginModule(string name)
        {
            L.CheckStack(6);
            if (name == null)
            {
                L.PushGlobalTable();
                modules.Push(null);
                return;
            }
            string path = modules.Peek() == null ? name : modules.Peek() + "." + name;
            ToLua.PushStr(L, name);
            L.RawGet(-2);
            if (L.Type(-1) != LuaType.Table)
            {
                L.Pop(1);
                PushApi(L, "mkns");
                ToLua.PushStr(L, path);
                Call(L, 1, 1);
                ToLua.PushStr(L, name);
                L.PushCopy(-2);
                L.RawSet(-4);
            }
            modules.Push(path);
        }

        public void EndModule()
        {
            modules.Pop();
            L.Pop(1);
        }

        /// <summary>
        /// Returns nothing in this stub, unlike tolua, where BeginClass returns the class table's
        /// reference.
        /// </summary>
        public void BeginClass(Type t, Type baseType, string name = null)
        {
            L.CheckStack(8);
            L.NewTable();
            ToLua.PushStr(L, name ?? t.Name);
            L.PushCopy(-2);
            L.RawSet(-4);
            L.PushCopy(-1);
            classRefs[t] = L.Ref(LuaRegistry.Index);
            PushApi(L, "mkclass");
            L.PushCopy(-2);
            if (baseType != null && classRefs.TryGetValue(baseType, out int b)) L.RawGetInteger(LuaRegistry.Index, b);
            else L.PushNil();
            L.PushInteger(ToLua.TypeId(t));
            Call(L, 3, 0);
        }

        public void EndClass()
        {
            L.Pop(1);
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            ToLua.PushStr(L, name);
            PushWrapped(func);
            L.RawSet(-3);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            foreach (var (key, f) in new[] { (".get", get), (".set", set) })
            {
                if (f == null) continue;
                ToLua.PushStr(L, key);
                L.RawGet(-2);
                ToLua.PushStr(L, name);
                PushWrapped(f);
                L.RawSet(-3);
                L.Pop(1);
            }
        }

        public void RegConstant(string name, double d)
        {
            ToLua.PushStr(L, name);
            ToLua.PushNum(L, d);
            L.RawSet(-3);
        }

        void PushWrapped(LuaCSFunction f)
        {
            PushApi(L, "wrap");
            L.PushCFunction(Guard(f));
            Call(L, 1, 1);
        }

        // Closing waits until the Lua code running now (which may have asked for it) returns.
        public void Dispose()
        {
            closing = true;
            if (depth == 0 && L != null)
            {
                IntPtr h = L.Handle;
                L.Close();
                L = null;
                states.Remove(h);
                objects.Clear();
                objectIds.Clear();
            }
        }

        internal void Leave()
        {
            if (--depth == 0 && closing) Dispose();
        }
    }
}
