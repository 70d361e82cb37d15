// Stand-in for tolua's references to Lua values: LuaFunction (called in protected mode; Lua errors
// come back as LuaException), LuaTable, and the LuaOut marker for out parameters.
using System;
using KeraLua;

namespace LuaInterface
{
    public abstract class LuaBaseRef : IDisposable
    {
        internal LuaState state;
        internal int reference;

        internal LuaBaseRef(LuaState state, int reference)
        {
            this.state = state;
            this.reference = reference;
        }

        public void Dispose()
        {
            if (state?.L != null && reference > 0) state.L.Unref(LuaRegistry.Index, reference);
            state = null;
            reference = 0;
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        internal LuaFunction(LuaState state, int reference) : base(state, reference) { }

        // Calls the function with the arguments and returns all its results, or null when it returns none (as tolua does).
        public object[] Call(params object[] args)
        {
            LuaState st = state;
            Lua l = st?.L ?? throw new LuaException("the Lua function has been disposed");
            int top = l.GetTop();
            args ??= new object[0];
            st.depth++;
            try
            {
                l.CheckStack(args.Length + 4);
                st.PushApi(l, "traceback");
                l.RawGetInteger(LuaRegistry.Index, reference);
                foreach (object a in args) ToLua.PushAny(st, l, a);
                if (l.PCall(args.Length, -1, top + 1) != LuaStatus.OK)
                    throw new LuaException(ToLua.ToStr(l, -1) ?? "error object is not a string");
                object[] r = new object[l.GetTop() - top - 1];
                for (int i = 0; i < r.Length; i++) r[i] = ToLua.ToObject(st, l, top + 2 + i);
                return r.Length == 0 ? null : r;
            }
            finally
            {
                l.SetTop(top);
                st.Leave();
            }
        }
    }

    public class LuaTable : LuaBaseRef
    {
        internal LuaTable(LuaState state, int reference) : base(state, reference) { }
    }

    public class LuaOut<T>
    {
    }
}
