// Stand-in for tolua's ToLua: value conversion between Lua and C#, the object table (one userdata per
// object), and the reflection that reaches any object, type or namespace that has no wrap.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;
using UnityEngine;

namespace LuaInterface
{
    public static class ToLua
    {
        const int Magic = 0x70AD;
        static readonly List<Type> types = new List<Type>();
        static readonly Dictionary<Type, int> typeIds = new Dictionary<Type, int>();
        static readonly List<MethodBase[]> groups = new List<MethodBase[]>();
        static readonly List<bool> groupStatic = new List<bool>();
        static readonly List<Type> groupType = new List<Type>();
        static readonly Dictionary<(Type, string, bool), object> members = new Dictionary<(Type, string, bool), object>();
        static readonly Dictionary<string, Type> typeByName = new Dictionary<string, Type>();
        static HashSet<string> namespaces;
        static int asmCount;
        static MethodInfo factory;

        // ---- the API the wraps call ----

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = LuaDLL.lua_gettop(L);
            if (n != count) throw new LuaException("no overload for method takes '" + n + "' arguments");
        }

        public static object CheckObject(IntPtr L, int stackPos, Type type)
        {
            if (Convert(LuaState.Get(L), LuaDLL.S(L), stackPos, type, out object v) > 0) return v;
            throw ArgError(L, stackPos, type.Name);
        }

        public static object CheckUnityObject(IntPtr L, int stackPos, Type type) => CheckObject(L, stackPos, type);

        public static string CheckString(IntPtr L, int stackPos)
        {
            LuaTypes t = LuaDLL.lua_type(L, stackPos);
            if (t == LuaTypes.LUA_TNIL || t == LuaTypes.LUA_TNONE) return null;
            if (t != LuaTypes.LUA_TSTRING && t != LuaTypes.LUA_TNUMBER) throw ArgError(L, stackPos, "string");
            return ToStr(LuaDLL.S(L), stackPos);
        }

        public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos)
        {
            LuaTypes t = LuaDLL.lua_type(L, stackPos);
            if (t == LuaTypes.LUA_TNIL || t == LuaTypes.LUA_TNONE) return null;
            if (t != LuaTypes.LUA_TFUNCTION) throw ArgError(L, stackPos, "function");
            return ToLuaFunction(L, stackPos);
        }

        public static LuaFunction ToLuaFunction(IntPtr L, int stackPos)
        {
            Lua l = LuaDLL.S(L);
            if (l.Type(stackPos) != LuaType.Function) return null;
            l.PushCopy(stackPos);
            return new LuaFunction(LuaState.Get(L), l.Ref(LuaRegistry.Index));
        }

        public static object ToObject(IntPtr L, int stackPos) => ToObject(LuaState.Get(L), LuaDLL.S(L), stackPos);
        public static object ToVarObject(IntPtr L, int stackPos) => ToObject(L, stackPos);

        public static string ToString(IntPtr L, int stackPos)
        {
            Lua l = LuaDLL.S(L);
            LuaType t = l.Type(stackPos);
            return t == LuaType.String || t == LuaType.Number ? ToStr(l, stackPos) : null;
        }

        public static object[] ToParamsObject(IntPtr L, int stackPos, int count)
        {
            object[] r = new object[Math.Max(count, 0)];
            for (int i = 0; i < r.Length; i++) r[i] = ToObject(L, stackPos + i);
            return r;
        }

        // True when every value from `begin` on has the type asked (no conversion is tried).
        public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
        {
            Lua l = LuaDLL.S(L);
            LuaState s = LuaState.Get(L);
            for (int i = 0; i < types.Length; i++)
            {
                Type t = types[i];
                int pos = begin + i;
                bool ok;
                switch (l.Type(pos))
                {
                    case LuaType.Nil: ok = !t.IsValueType; break;
                    case LuaType.String: ok = t == typeof(string) || t == typeof(object); break;
                    case LuaType.Number: ok = t == typeof(object) || t.IsPrimitive && t != typeof(bool); break;
                    case LuaType.Boolean: ok = t == typeof(bool) || t == typeof(object); break;
                    case LuaType.Function: ok = t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object); break;
                    case LuaType.Table: ok = t == typeof(LuaTable) || t == typeof(Vector3) || t == typeof(object); break;
                    case LuaType.UserData: ok = t.IsInstanceOfType(ReadUd(s, l, pos)); break;
                    default: ok = false; break;
                }
                if (!ok) return false;
            }
            return true;
        }

        public static void Push(IntPtr L, object o) => PushAny(LuaState.Get(L), LuaDLL.S(L), o);
        public static void PushObject(IntPtr L, object o) => PushAny(LuaState.Get(L), LuaDLL.S(L), o);
        public static void PushOut<T>(IntPtr L, LuaOut<T> lout) => PushUd(LuaState.Get(L), LuaDLL.S(L), lout);

        // ---- values ----

        internal static LuaException ArgError(IntPtr L, int pos, string expected) =>
            new LuaException("bad argument #" + pos + " (" + expected + " expected, got " + LuaDLL.S(L).TypeName(pos) + ")");

        internal static void PushStr(Lua l, string s)
        {
            if (s == null) l.PushNil();
            else l.PushBuffer(Encoding.UTF8.GetBytes(s));
        }

        // Integral numbers go to Lua as integers, so they print as LuaJIT's tolua prints them.
        internal static void PushNum(Lua l, double d)
        {
            if (d == Math.Floor(d) && Math.Abs(d) < 9e18) l.PushInteger((long)d);
            else l.PushNumber(d);
        }

        internal static string ToStr(Lua l, int i)
        {
            if (l.Type(i) == LuaType.Number)
                return l.IsInteger(i) ? l.ToInteger(i).ToString() : l.ToNumber(i).ToString("G14", CultureInfo.InvariantCulture).ToLower();
            byte[] b = l.ToBuffer(i, false);
            return b == null ? null : Encoding.UTF8.GetString(b);
        }

        internal static object ToObject(LuaState s, Lua l, int i)
        {
            switch (l.Type(i))
            {
                case LuaType.Boolean: return l.ToBoolean(i);
                case LuaType.Number: return l.ToNumber(i);
                case LuaType.String: return ToStr(l, i);
                case LuaType.Table: l.PushCopy(i); return new LuaTable(s, l.Ref(LuaRegistry.Index));
                case LuaType.Function: l.PushCopy(i); return new LuaFunction(s, l.Ref(LuaRegistry.Index));
                case LuaType.UserData: return ReadUd(s, l, i);
                default: return null;
            }
        }

        internal static object ReadUd(LuaState s, Lua l, int i)
        {
            if (l.Type(i) != LuaType.UserData || l.RawLen(i) != 8) return null;
            IntPtr p = l.ToUserData(i);
            if (Marshal.ReadInt32(p) != Magic) return null;
            s.objects.TryGetValue(Marshal.ReadInt32(p + 4), out object o);
            return o;
        }

        static bool IsIntegral(Type t) => t.IsPrimitive && t != typeof(double) && t != typeof(float) && t != typeof(bool) && t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr);

        // Converts the value at i to type t; the score (0 = no match) ranks overloads.
        internal static int Convert(LuaState s, Lua l, int i, Type t, out object v)
        {
            v = null;
            if (t.IsByRef) t = t.GetElementType();
            bool isObj = t == typeof(object);
            switch (l.Type(i))
            {
                case LuaType.None:
                case LuaType.Nil:
                    return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? 0 : 1;
                case LuaType.Boolean:
                    v = l.ToBoolean(i);
                    return t == typeof(bool) ? 3 : isObj ? 1 : 0;
                case LuaType.Number:
                    double d = l.ToNumber(i);
                    if (isObj) { v = d; return 1; }
                    if (t == typeof(string)) { v = ToStr(l, i); return 1; }
                    t = Nullable.GetUnderlyingType(t) ?? t;
                    if (t.IsEnum) { v = Enum.ToObject(t, (long)d); return 2; }
                    if (!t.IsPrimitive || t == typeof(bool) || t == typeof(IntPtr)) return 0;
                    try { v = System.Convert.ChangeType(IsIntegral(t) ? Math.Truncate(d) : d, t); }
                    catch (OverflowException) { return 0; }
                    return t == typeof(double) || l.IsInteger(i) && IsIntegral(t) ? 3 : 2;
                case LuaType.String:
                    if (t == typeof(byte[])) { v = l.ToBuffer(i, false); return 3; }
                    v = ToStr(l, i);
                    return t == typeof(string) ? 3 : isObj ? 1 : 0;
                case LuaType.Table:
                    if (t == typeof(Vector3)) { v = new Vector3(Field(l, i, "x"), Field(l, i, "y"), Field(l, i, "z")); return 2; }
                    if (t == typeof(Hashtable)) { v = ToHashtable(s, l, i); return 2; }
                    if (!isObj && t != typeof(LuaTable)) return 0;
                    v = ToObject(s, l, i);
                    return isObj ? 1 : 3;
                case LuaType.Function:
                    if (isObj || t == typeof(LuaFunction)) { v = ToObject(s, l, i); return isObj ? 1 : 3; }
                    if (!typeof(Delegate).IsAssignableFrom(t)) return 0;
                    v = MakeDelegate(l.Handle, t, (LuaFunction)ToObject(s, l, i));
                    return v == null ? 0 : 2;
                case LuaType.UserData:
                    object o = ReadUd(s, l, i);
                    if (!t.IsInstanceOfType(o)) return 0;
                    v = o;
                    return o.GetType() == t ? 3 : isObj ? 1 : 2;
                default:
                    return isObj ? 1 : 0;
            }
        }

        static float Field(Lua l, int i, string k)
        {
            l.GetField(i, k);
            float f = (float)l.ToNumber(-1);
            l.Pop(1);
            return f;
        }

        // A Lua table as a Hashtable (nested tables too); number keys and values are doubles.
        static Hashtable ToHashtable(LuaState s, Lua l, int i)
        {
            var h = new Hashtable();
            i = l.AbsIndex(i);
            l.CheckStack(4);
            l.PushNil();
            while (l.Next(i))
            {
                object k = ToObject(s, l, -2);
                h[k] = l.Type(-1) == LuaType.Table ? ToHashtable(s, l, -1) : ToObject(s, l, -1);
                l.Pop(1);
            }
            return h;
        }

        // A delegate of type t calling f, made by the project's DelegateFactory.
        static Delegate MakeDelegate(IntPtr L, Type t, LuaFunction f)
        {
            if (factory == null)
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    factory ??= a.GetType("DelegateFactory")?.GetMethod("CreateDelegate", new[] { typeof(IntPtr), typeof(Type), typeof(LuaFunction) });
            return factory?.Invoke(null, new object[] { L, t, f }) as Delegate;
        }

        internal static void PushAny(LuaState s, Lua l, object o)
        {
            l.CheckStack(4);
            switch (o)
            {
                case null: l.PushNil(); return;
                case string str: PushStr(l, str); return;
                case bool b: l.PushBoolean(b); return;
                case byte[] bytes: l.PushBuffer(bytes); return;
                case Enum e: l.PushInteger(System.Convert.ToInt64(e)); return;
                case double or float or decimal: PushNum(l, System.Convert.ToDouble(o)); return;
                case LuaBaseRef r: l.RawGetInteger(LuaRegistry.Index, r.reference); return;
                // A Vector3 goes to Lua as a plain table with x, y and z and no metatable, unlike
                // tolua, which gives it the Vector3 class of its Lua library, so Vector3 methods
                // are missing on it in this stub.
                case Vector3 v:
                    l.NewTable();
                    PushNum(l, v.x); l.SetField(-2, "x");
                    PushNum(l, v.y); l.SetField(-2, "y");
                    PushNum(l, v.z); l.SetField(-2, "z");
                    return;
                case UnityEngine.Object u when u == null: l.PushNil(); return;
            }
            if (o.GetType().IsPrimitive && o is not IntPtr) l.PushInteger(System.Convert.ToInt64(o));
            else PushUd(s, l, o);
        }

        // The one userdata of an object (made again if Lua collected it); its metatable is the class
        // table of the nearest registered class, else the reflection metatable.
        internal static void PushUd(LuaState s, Lua l, object o)
        {
            l.CheckStack(4);
            s.PushApi(l, "ubox");
            if (s.objectIds.TryGetValue(o, out int id))
            {
                l.RawGetInteger(-1, id);
                if (l.Type(-1) == LuaType.UserData) { l.Remove(-2); return; }
                l.Pop(1);
            }
            id = s.nextId++;
            s.objects[id] = o;
            s.objectIds[o] = id;
            IntPtr p = l.NewUserData(8);
            Marshal.WriteInt32(p, Magic);
            Marshal.WriteInt32(p + 4, id);
            PushMeta(s, l, o.GetType());
            l.SetMetaTable(-2);
            l.PushCopy(-1);
            l.RawSetInteger(-3, id);
            l.Remove(-2);
        }

        static void PushMeta(LuaState s, Lua l, Type t)
        {
            for (; t != null; t = t.BaseType)
                if (s.classRefs.TryGetValue(t, out int r)) { l.RawGetInteger(LuaRegistry.Index, r); return; }
            s.PushApi(l, "objmt");
        }

        // ---- reflection ----

        internal static int TypeId(Type t)
        {
            if (!typeIds.TryGetValue(t, out int id)) { id = types.Count; types.Add(t); typeIds[t] = id; }
            return id;
        }

        // A type's table: its class table if registered, else a table of its static members.
        static void PushType(LuaState s, Lua l, Type t)
        {
            if (s.classRefs.TryGetValue(t, out int r)) { l.RawGetInteger(LuaRegistry.Index, r); return; }
            PushMade(s, l, "types", "mktype", TypeId(t));
        }

        // api[table][id], made by api[make](id) on first use.
        static void PushMade(LuaState s, Lua l, string table, string make, int id)
        {
            s.PushApi(l, table);
            l.RawGetInteger(-1, id);
            if (l.IsNil(-1))
            {
                l.Pop(1);
                s.PushApi(l, make);
                l.PushInteger(id);
                s.Call(l, 1, 1);
                l.PushCopy(-1);
                l.RawSetInteger(-3, id);
            }
            l.Remove(-2);
        }

        // A method group (by id), a property or field, a nested type, or null.
        static object Member(Type t, string k, bool isStatic)
        {
            if (members.TryGetValue((t, k, isStatic), out object m)) return m;
            BindingFlags f = BindingFlags.Public | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            MethodBase[] ms = k == "New" && isStatic ? t.GetConstructors()
                : t.GetMethods(f).Where(x => x.Name == k && (!x.IsGenericMethodDefinition || x.GetGenericArguments().Length == 1)).ToArray<MethodBase>();
            if (ms.Length > 0 || k == "New" && isStatic && t.IsValueType)
            {
                m = groups.Count;
                groups.Add(ms);
                groupStatic.Add(isStatic);
                groupType.Add(t);
            }
            else m = (object)t.GetProperties(f).FirstOrDefault(x => x.Name == k && x.GetIndexParameters().Length == 0)
                    ?? (object)t.GetFields(f).FirstOrDefault(x => x.Name == k) ?? (isStatic ? t.GetNestedType(k) : null);
            return members[(t, k, isStatic)] = m;
        }

        // Pushes the member k of o (or of type t when o is null); false if there is none.
        static bool PushMember(LuaState s, Lua l, Type t, string k, object o)
        {
            switch (Member(t, k, o == null))
            {
                case int id:
                    PushMade(s, l, "groups", "mkcall", id);
                    return true;
                case PropertyInfo p: PushAny(s, l, p.GetValue(o)); return true;
                case FieldInfo fi: PushAny(s, l, fi.GetValue(o)); return true;
                case Type nt: PushType(s, l, nt); return true;
                default: return false;
            }
        }

        static void SetMember(LuaState s, Lua l, Type t, string k, object o, int vi)
        {
            object m = Member(t, k, o == null);
            Type mt = m is PropertyInfo p ? p.PropertyType : m is FieldInfo fi ? fi.FieldType : null;
            if (mt == null) throw new LuaException("field or property " + k + " does not exist in " + t.Name);
            if (Convert(s, l, vi, mt, out object v) == 0) throw new LuaException("bad value for " + t.Name + "." + k + " (" + mt.Name + " expected)");
            if (m is PropertyInfo pi) pi.SetValue(o, v);
            else ((FieldInfo)m).SetValue(o, v);
        }

        static object DictKey(IDictionary d, double n)
        {
            foreach (object k in new object[] { (int)n, (long)n, n, ((long)n).ToString() })
                if (d.Contains(k)) return k;
            return null;
        }

        // __index of a reflected object: dictionary entries, members, list elements (0-based).
        internal static int RIndex(IntPtr L)
        {
            LuaState s = LuaState.Get(L);
            Lua l = LuaDLL.S(L);
            object o = ReadUd(s, l, 1) ?? throw new LuaException("attempt to index a released object");
            IDictionary d = o as IDictionary;
            if (l.Type(2) == LuaType.String)
            {
                string k = ToStr(l, 2);
                if (d != null && d.Contains(k)) PushAny(s, l, d[k]);
                else if (!PushMember(s, l, o.GetType(), k, o)) l.PushNil();
            }
            else if (l.Type(2) == LuaType.Number && o is IList list)
            {
                int i = (int)l.ToNumber(2);
                PushAny(s, l, i >= 0 && i < list.Count ? list[i] : null);
            }
            else if (d != null)
            {
                object k = l.Type(2) == LuaType.Number ? DictKey(d, l.ToNumber(2)) : ToObject(s, l, 2);
                PushAny(s, l, k == null ? null : d[k]);
            }
            else l.PushNil();
            return 1;
        }

        internal static int RNewIndex(IntPtr L)
        {
            LuaState s = LuaState.Get(L);
            Lua l = LuaDLL.S(L);
            object o = ReadUd(s, l, 1) ?? throw new LuaException("attempt to index a released object");
            if (o is IDictionary d && (l.Type(2) != LuaType.String || d.Contains(ToStr(l, 2)) || Member(o.GetType(), ToStr(l, 2), false) == null))
                d[l.Type(2) == LuaType.Number && DictKey(d, l.ToNumber(2)) is object k ? k : ToObject(s, l, 2)] = ToObject(s, l, 3);
            else if (l.Type(2) == LuaType.Number && o is IList list)
            {
                Type et = o.GetType().IsArray ? o.GetType().GetElementType() : typeof(object);
                Convert(s, l, 3, et, out object v);
                list[(int)l.ToNumber(2)] = v;
            }
            else SetMember(s, l, o.GetType(), ToStr(l, 2), o, 3);
            return 0;
        }

        // __index of a type table: nested types, enum values, static members, "New" (constructors).
        internal static int SIndex(IntPtr L)
        {
            Lua l = LuaDLL.S(L);
            if (l.Type(2) != LuaType.String || !PushMember(LuaState.Get(L), l, types[(int)l.ToInteger(1)], ToStr(l, 2), null))
                l.PushNil();
            return 1;
        }

        internal static int SNewIndex(IntPtr L)
        {
            Lua l = LuaDLL.S(L);
            SetMember(LuaState.Get(L), l, types[(int)l.ToInteger(1)], ToStr(l, 2), null, 3);
            return 0;
        }

        // Calls method group (id at 1): instance groups take the object at 2; picks the overload whose
        // parameters best take the arguments; pushes the result and any out/ref values.
        internal static int Invoke(IntPtr L)
        {
            LuaState s = LuaState.Get(L);
            Lua l = LuaDLL.S(L);
            int id = (int)l.ToInteger(1);
            bool isStatic = groupStatic[id];
            object self = null;
            if (!isStatic && (self = ReadUd(s, l, 2)) == null) throw new LuaException("method needs an object: call it with ':'");
            int first = isStatic ? 2 : 3, argc = l.GetTop() - first + 1;
            MethodBase best = null;
            object[] bestArgs = null;
            long bestScore = -1;
            foreach (MethodBase g in groups[id])
            {
                // A generic method M<T>(...) takes T as its first argument: M(typeof(T), ...) or M("T", ...).
                MethodBase m = g;
                int gen = g.IsGenericMethodDefinition ? 1 : 0;
                if (gen == 1)
                {
                    Type ta = ArgType(s, l, first);
                    try { m = ta == null ? null : ((MethodInfo)g).MakeGenericMethod(ta); }
                    catch (ArgumentException) { m = null; }
                    if (m == null) continue;
                }
                // Ties go to the method declared lowest in the class tree (NetworkManager.SendMessage(byte[])
                // over Component.SendMessage(string) for a Lua string).
                long score = Match(s, l, m.GetParameters(), first + gen, argc - gen, out object[] args) * 1000L;
                for (Type t = m.DeclaringType; score >= 0 && t != null; t = t.BaseType) score++;
                if (score > bestScore) { best = m; bestArgs = args; bestScore = score; }
            }
            if (best == null && groups[id].Length == 0 && argc == 0) return PushOne(s, l, Activator.CreateInstance(groupType[id]));
            if (best == null) throw new LuaException("no overload of " + groupType[id].Name + "." + (groups[id].FirstOrDefault()?.Name ?? "New") + " takes these " + argc + " arguments");
            object r = best is ConstructorInfo c ? c.Invoke(bestArgs) : best.Invoke(self, bestArgs);
            int n = 0;
            if (best is ConstructorInfo || ((MethodInfo)best).ReturnType != typeof(void)) n = PushOne(s, l, r);
            ParameterInfo[] ps = best.GetParameters();
            for (int i = 0; i < ps.Length; i++)
                if (ps[i].ParameterType.IsByRef) { PushAny(s, l, bestArgs[i]); n++; }
            return n;
        }

        static Type ArgType(LuaState s, Lua l, int i)
        {
            if (l.Type(i) == LuaType.Table)
            {
                l.GetField(i, ".tid");
                int id = l.Type(-1) == LuaType.Number ? (int)l.ToInteger(-1) : -1;
                l.Pop(1);
                return id < 0 ? null : types[id];
            }
            if (l.Type(i) != LuaType.String) return ReadUd(s, l, i) as Type;
            string name = ToStr(l, i);
            if (!typeByName.TryGetValue("#" + name, out Type t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadedTypes)
                    .FirstOrDefault(x => x.Name == name && typeof(UnityEngine.Object).IsAssignableFrom(x));
                typeByName["#" + name] = t;
            }
            return t;
        }

        static int PushOne(LuaState s, Lua l, object o)
        {
            PushAny(s, l, o);
            return 1;
        }

        static int Match(LuaState s, Lua l, ParameterInfo[] ps, int first, int argc, out object[] args)
        {
            args = new object[ps.Length];
            int n = ps.Length, score = 0;
            bool hasParams = n > 0 && ps[n - 1].IsDefined(typeof(ParamArrayAttribute));
            if (argc > n && !hasParams) return -1;
            for (int i = 0; i < n; i++)
            {
                Type pt = ps[i].ParameterType;
                if (hasParams && i == n - 1)
                {
                    Type et = pt.GetElementType();
                    Array arr = Array.CreateInstance(et, Math.Max(0, argc - i));
                    for (int j = 0; j < arr.Length; j++)
                    {
                        int sc = Convert(s, l, first + i + j, et, out object pv);
                        if (sc == 0) return -1;
                        arr.SetValue(pv, j);
                        score += sc;
                    }
                    args[i] = arr;
                    break;
                }
                if (ps[i].IsOut) { args[i] = null; continue; }
                if (i >= argc)
                {
                    if (!ps[i].IsOptional) return -1;
                    args[i] = ps[i].DefaultValue == DBNull.Value || ps[i].DefaultValue == Type.Missing ? null : ps[i].DefaultValue;
                    continue;
                }
                int c = Convert(s, l, first + i, pt, out object v);
                if (c == 0) return -1;
                args[i] = v;
                score += c;
            }
            return score;
        }

        // Resolves `key` under a namespace path (nil: the global table, namespaces only).
        internal static int Resolve(IntPtr L)
        {
            LuaState s = LuaState.Get(L);
            Lua l = LuaDLL.S(L);
            if (l.Type(2) != LuaType.String) { l.PushNil(); return 1; }
            string path = l.Type(1) == LuaType.String ? ToStr(l, 1) : null;
            string full = path == null ? ToStr(l, 2) : path + "." + ToStr(l, 2);
            Type t = path == null ? null : FindType(full);
            if (t != null) PushType(s, l, t);
            else if (IsNamespace(full))
            {
                s.PushApi(l, "mkns");
                PushStr(l, full);
                s.Call(l, 1, 1);
            }
            else l.PushNil();
            return 1;
        }

        static Type FindType(string full)
        {
            if (typeByName.TryGetValue(full, out Type t)) return t;
            int dot = full.LastIndexOf('.');
            string nested = full.Substring(0, dot) + "+" + full.Substring(dot + 1);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                t ??= a.GetType(full) ?? a.GetType(nested);
            if (t != null) typeByName[full] = t;
            return t;
        }

        // The types of an assembly that load.
        static Type[] LoadedTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
        }

        static bool IsNamespace(string name)
        {
            Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
            if (namespaces == null || asmCount != asms.Length)
            {
                namespaces = new HashSet<string>();
                asmCount = asms.Length;
                foreach (string ns in asms.SelectMany(LoadedTypes).Select(x => x.Namespace).Where(x => x != null).Distinct())
                    for (int i = ns.Length; i > 0; i = ns.LastIndexOf('.', i - 1))
                        if (!namespaces.Add(ns.Substring(0, i))) break;
            }
            return namespaces.Contains(name);
        }

        // __gc: forgets the object of a collected userdata.
        internal static int Gc(IntPtr L)
        {
            LuaState s = LuaState.Get(L);
            Lua l = LuaDLL.S(L);
            if (l.Type(1) != LuaType.UserData || l.RawLen(1) != 8) return 0;
            int id = Marshal.ReadInt32(l.ToUserData(1) + 4);
            if (s.objects.Remove(id, out object o) && s.objectIds.TryGetValue(o, out int cur) && cur == id) s.objectIds.Remove(o);
            return 0;
        }

        internal static int Tostring(IntPtr L)
        {
            object o = ToObject(L, 1);
            PushStr(LuaDLL.S(L), o == null ? "null" : o.ToString());
            return 1;
        }

        // Lua's print goes to the log, as in tolua.
        internal static int Log(IntPtr L)
        {
            Debug.Log(ToStr(LuaDLL.S(L), 1));
            return 0;
        }

        // typeof(T) in Lua: the System.Type of a type table.
        internal static int TypeOf(IntPtr L)
        {
            PushUd(LuaState.Get(L), LuaDLL.S(L), types[(int)LuaDLL.S(L).ToInteger(1)]);
            return 1;
        }
    }
}
