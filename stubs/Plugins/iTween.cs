// Stand-in for the iTween plugin: the tweens src starts (MoveTo, MoveBy, ScaleTo, ValueTo, FadeTo) run over time
// on the frame loop in a hidden component on the target, then send "oncomplete" by SendMessage. Every easing is linear.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class iTween
{
    public enum EaseType { linear, easeOutBounce, easeOutCirc, easeInOutQuint }

    /// <summary>Pairs of key and value; keys are lower-cased, as iTween does.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        // An odd number of arguments drops the last one here and still returns the table, whereas
        // iTween's Hash logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i].ToString().ToLower()] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, "moveby", Hash("amount", amount, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }

    public static void Stop(GameObject target)
    {
        iTweenRunner r = target == null ? null : target.GetComponent<iTweenRunner>();
        if (r == null) return;
        foreach (iTweenRunner.Tween t in r.tweens) t.stopped = true;
        r.tweens.Clear();
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target);
        if (!includechildren || target == null) return;
        for (int i = 0; i < target.transform.childCount; i++)
            Stop(target.transform.GetChild(i).gameObject, true);
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        if (target == null) return;
        iTweenRunner r = target.GetComponent<iTweenRunner>();
        if (r == null) r = target.AddComponent<iTweenRunner>();
        r.tweens.Add(new iTweenRunner.Tween { kind = kind, args = args, delay = F(args, "delay", 0f), time = F(args, "time", 1f) });
    }

    internal static float F(Hashtable h, string key, float def) { return h.Contains(key) ? Convert.ToSingle(h[key]) : def; }
}

/// <summary>The hidden component that runs a target's tweens each frame.</summary>
internal class iTweenRunner : MonoBehaviour
{
    internal class Tween
    {
        public string kind;
        public Hashtable args;
        public float delay, time, waited, run;
        public bool started, stopped, local;
        public Vector3 from3, to3;
        public float fromF, toF;
        public Graphic[] graphics;
        public float[] fromA;
    }

    internal List<Tween> tweens = new List<Tween>();

    void Update()
    {
        foreach (Tween t in tweens.ToArray())
        {
            // An oncomplete that deactivates the object stops its other tweens this frame too, as Unity stops its updates.
            if (!gameObject.activeInHierarchy) break;
            if (t.stopped) continue;
            if (!t.started)
            {
                t.waited += Time.deltaTime;
                if (t.waited < t.delay) continue;
                Begin(t);
            }
            t.run += Time.deltaTime;
            float p = t.time > 0f ? Math.Min(1f, t.run / t.time) : 1f;
            Apply(t, p);
            if (p >= 1f && !t.stopped)
            {
                t.stopped = true;
                tweens.Remove(t);
                Send(t, "oncomplete", t.args["oncompleteparams"]);
            }
        }
    }

    void Begin(Tween t)
    {
        t.started = true;
        // A new tween of the same kind replaces a running one, as iTween's conflict check does; that
        // check leaves value tweens out, so ValueTo tweens run side by side.
        string group = t.kind == "moveby" ? "move" : t.kind;
        foreach (Tween o in tweens.ToArray())
            if (o != t && o.started && !o.stopped && group != "value" && (o.kind == "moveby" ? "move" : o.kind) == group) { o.stopped = true; tweens.Remove(o); }
        Hashtable a = t.args;
        t.local = a.Contains("islocal") && Convert.ToBoolean(a["islocal"]);
        switch (t.kind)
        {
            case "move":
                t.from3 = t.local ? transform.localPosition : transform.position;
                t.to3 = a.Contains("position") ? (Vector3)a["position"] : t.from3;
                if (a.Contains("y")) t.to3.y = Convert.ToSingle(a["y"]);
                if (a.Contains("speed")) t.time = Vector3.Distance(t.from3, t.to3) / Convert.ToSingle(a["speed"]);
                break;
            case "moveby":
                t.local = true;
                t.from3 = transform.localPosition;
                t.to3 = t.from3 + (Vector3)a["amount"];
                break;
            case "scale":
                t.from3 = transform.localScale;
                t.to3 = a.Contains("scale") ? (Vector3)a["scale"] : t.from3;
                break;
            case "value":
                t.fromF = iTween.F(a, "from", 0f);
                t.toF = iTween.F(a, "to", 0f);
                break;
            case "fade":
                // This fades the alpha of every UI Graphic below the target, inactive ones
                // included, whereas iTween's FadeTo works on renderer materials and GUI elements.
                t.graphics = gameObject.GetComponentsInChildren<Graphic>(true);
                t.fromA = new float[t.graphics.Length];
                for (int i = 0; i < t.graphics.Length; i++) t.fromA[i] = t.graphics[i].color.a;
                t.toF = a.Contains("color") ? ((Color)a["color"]).a : 0f;
                break;
        }
    }

    void Apply(Tween t, float p)
    {
        switch (t.kind)
        {
            case "move":
            case "moveby":
                Vector3 v = t.from3 + (t.to3 - t.from3) * p;
                if (t.local) transform.localPosition = v; else transform.position = v;
                break;
            case "scale":
                transform.localScale = t.from3 + (t.to3 - t.from3) * p;
                break;
            case "value":
                Send(t, "onupdate", t.fromF + (t.toF - t.fromF) * p);
                break;
            case "fade":
                for (int i = 0; i < t.graphics.Length; i++)
                {
                    if (t.graphics[i] == null) continue;
                    Color c = t.graphics[i].color;
                    c.a = t.fromA[i] + (t.toF - t.fromA[i]) * p;
                    t.graphics[i].color = c;
                }
                break;
        }
    }

    void Send(Tween t, string callback, object value)
    {
        if (!t.args.Contains(callback)) return;
        object o = t.args[callback + "target"];
        GameObject target = o != null ? o as GameObject : gameObject;
        if (target != null) target.SendMessage((string)t.args[callback], value, SendMessageOptions.DontRequireReceiver);
    }
}
