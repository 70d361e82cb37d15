using UnityEngine;
using Xunit;

public class EffectTests
{
    // AttackAn shows ef1..ef4 half a second each, then hides all four, on its coroutine.
    [Fact]
    public void AttackAnCyclesItsEffectsOnTheFrameLoop()
    {
        GameObject go = new GameObject("attack");
        AttackAn an = go.AddComponent<AttackAn>();
        an.ef1 = new GameObject("ef1");
        an.ef2 = new GameObject("ef2");
        an.ef3 = new GameObject("ef3");
        an.ef4 = new GameObject("ef4");
        an.delay = 10f;
        GameObject[] efs = { an.ef1, an.ef2, an.ef3, an.ef4 };
        string seen = "";
        for (int i = 0; i < 30 * 12; i++)
        {
            Player.Frame(1f / 30f);
            int shown = System.Array.FindIndex(efs, e => e.activeSelf);
            string mark = shown < 0 ? "-" : (shown + 1).ToString();
            if (!seen.EndsWith(mark))
                seen += mark;
        }
        Object.DestroyImmediate(go);
        Assert.Contains("1234-", seen);
    }
}
