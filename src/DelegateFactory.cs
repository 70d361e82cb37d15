/*
 * Turns a LuaFunction into a delegate of any requested type. On the first request for a type, it
 * compiles an expression tree that boxes the delegate's arguments into an object array and passes
 * them to LuaFunction.Call. For non-void delegates the tree also runs the results through First.
 * The compiled maker is cached per type, so later requests only run it with the new function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using LuaInterface;

/// <summary>
/// Makes C# delegates that call Lua functions (System.Action, Action&lt;string&gt;,
/// GameManager.ReturnBack, UnityAction...): the arguments go to the function, its first result
/// becomes the return value. One maker is compiled per delegate type.
/// </summary>
public static class DelegateFactory
{
    static Dictionary<Type, Func<LuaFunction, Delegate>> makers = new Dictionary<Type, Func<LuaFunction, Delegate>>();

    public static Delegate CreateDelegate(IntPtr L, Type t, LuaFunction func)
    {
        if (func == null)
        {
            return null;
        }
        Func<LuaFunction, Delegate> maker;
        if (!makers.TryGetValue(t, out maker))
        {
            MethodInfo invoke = t.GetMethod("Invoke");
            ParameterExpression f = Expression.Parameter(typeof(LuaFunction), "f");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression body = Expression.Call(f, typeof(LuaFunction).GetMethod("Call"),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void))
            {
                body = Expression.Convert(Expression.Call(typeof(DelegateFactory).GetMethod("First", BindingFlags.NonPublic | BindingFlags.Static),
                    body, Expression.Constant(invoke.ReturnType)), invoke.ReturnType);
            }
            // The outer lambda takes the LuaFunction as its parameter f, so one compiled maker
            // serves every function of type t.
            maker = Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Lambda(t, body, ps), f).Compile();
            makers[t] = maker;
        }
        return maker(func);
    }

    static object First(object[] results, Type t)
    {
        object r = results != null && results.Length > 0 ? results[0] : null;
        // Example for a delegate returning int: no result gives default 0. A Lua number arrives as
        // a double such as 3.0, fails the instance test, and ChangeType makes it 3. For an enum
        // the number goes through Int64 first.
        if (r == null || t.IsInstanceOfType(r))
        {
            return r == null && t.IsValueType ? Activator.CreateInstance(t) : r;
        }
        return t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(r)) : Convert.ChangeType(r, t);
    }
}
