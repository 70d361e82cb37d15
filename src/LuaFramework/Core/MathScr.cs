using UnityEngine;

/// <summary>
/// Map and march math, and the animation states by direction.
/// A direction is 0..9: 0 down, 1 down-left, 2 left, 3 up-left, 4 up; 5..9 are the same facing
/// right (the sprite mirrored by a 180-degree Y turn), so an animation array is read at dir % 5.
/// </summary>
public static class MathScr
{
    public const float fTileW = 256f;                   // world map tile, staggered rows
    public const float fTileH = 128f;

    public static int[] RunAnimaArray = new int[10];
    public static int[] AtkAnimaArray = new int[10];
    public static int[] March0AnimaArray = new int[10];
    public static int[] March1AnimaArray = new int[10];

    // Direction of each of the 8 sectors of a line angle, from "right" turning up.
    private static int[] SectorDir = { 7, 8, 4, 3, 2, 1, 0, 6 };
    private static Vector3[] DirVector = {
        new Vector3(0, -1, 0), new Vector3(-1, -1, 0).normalized, new Vector3(-1, 0, 0), new Vector3(-1, 1, 0).normalized, new Vector3(0, 1, 0),
        new Vector3(0, -1, 0), new Vector3(1, -1, 0).normalized, new Vector3(1, 0, 0), new Vector3(1, 1, 0).normalized, new Vector3(0, 1, 0) };

    public static void InitAnimaHash()
    {
        for (int i = 0; i < 10; i++)
        {
            RunAnimaArray[i] = Animator.StringToHash("run" + i % 5);
            AtkAnimaArray[i] = Animator.StringToHash("attack" + i % 5);
            March0AnimaArray[i] = Animator.StringToHash("march0_" + i % 5);
            March1AnimaArray[i] = Animator.StringToHash("march1_" + i % 5);
        }
    }

    /// <summary>
    /// The direction of a line angle in degrees: 0 points left, -90 up, 90 down, +-180 right.
    /// </summary>
    public static int SetDir(float fAngle)
    {
        return SectorDir[((int)((fAngle + 180.0f) / 22.5f) + 1) / 2 % 8];
    }

    public static int GetDir(Vector3 vFrom, Vector3 vTo)
    {
        Vector3 v = vTo - vFrom;
        float fAngle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        if (fAngle < 0)
        {
            fAngle += 360f;
        }
        return SetDir(fAngle - 180f);
    }

    /// <summary>
    /// For a march direction: the side axis of its rows (vSide) and the way back (vBack).
    /// </summary>
    public static void GetChildDir(int nDir, out Vector3 vSide, out Vector3 vBack)
    {
        Vector3 v = DirVector[nDir % 10];
        vSide = new Vector3(-v.y, v.x, 0);
        vBack = -v;
    }

    /// <summary>
    /// Map-local position of the world tile (x, y): odd rows are shifted half a tile.
    /// </summary>
    public static Vector3 CacluateVectorByBuild(int x, int y)
    {
        return new Vector3(x * fTileW + (y % 2) * fTileW * 0.5f, -y * fTileH * 0.5f, 0);
    }

    /// <summary>
    /// Whether p lies in the bounds of the corners rect, widened by fMargin on every side.
    /// </summary>
    public static bool IsInRect(Vector2[] rect, Vector3 p, float fMargin)
    {
        float xMin = float.MaxValue, xMax = float.MinValue, yMin = float.MaxValue, yMax = float.MinValue;
        foreach (Vector2 v in rect)
        {
            xMin = Mathf.Min(xMin, v.x);
            xMax = Mathf.Max(xMax, v.x);
            yMin = Mathf.Min(yMin, v.y);
            yMax = Mathf.Max(yMax, v.y);
        }
        return p.x >= xMin - fMargin && p.x <= xMax + fMargin && p.y >= yMin - fMargin && p.y <= yMax + fMargin;
    }

    /// <summary>
    /// Where the segment a-b crosses the edges of the polygon rect; the number of crossings.
    /// </summary>
    public static int GetCrossPt(Vector2[] rect, Vector3 a, Vector3 b, out Vector3[] pts)
    {
        pts = new Vector3[rect.Length];
        int nCount = 0;
        for (int i = 0; i < rect.Length; i++)
        {
            Vector2 c = rect[i];
            Vector2 d = rect[(i + 1) % rect.Length];
            float fDen = (b.x - a.x) * (d.y - c.y) - (b.y - a.y) * (d.x - c.x);
            if (fDen == 0)
            {
                continue;
            }
            float t = ((c.x - a.x) * (d.y - c.y) - (c.y - a.y) * (d.x - c.x)) / fDen;
            float u = ((c.x - a.x) * (b.y - a.y) - (c.y - a.y) * (b.x - a.x)) / fDen;
            if (t >= 0 && t <= 1 && u >= 0 && u <= 1)
            {
                pts[nCount++] = a + (b - a) * t;
            }
        }
        return nCount;
    }

    /// <summary>
    /// Seconds as HH:MM:SS.
    /// </summary>
    public static string FormatSconds2(long nSeconds)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", nSeconds / 3600, nSeconds / 60 % 60, nSeconds % 60);
    }

    /// <summary>
    /// The hierarchy path of t ("GUIRoot/Canvas1/..."), and its name in strName.
    /// </summary>
    public static string GetPath(Transform t, out string strName)
    {
        strName = t.name;
        string strPath = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            strPath = p.name + "/" + strPath;
        }
        return strPath;
    }
}
