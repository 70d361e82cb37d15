using UnityEngine;

/// <summary> One layer of a TMXTiledMap. </summary>
public class TMXLayer : MonoBehaviour
{
    public TMXTiledMap _map;

    /// <summary>
    /// Map-space position of the tile's lower-left corner: odd rows are shifted half a tile right,
    /// and each row is half a tile high, counted up from the map's bottom.
    /// </summary>
    public Vector2 getPositionAt(ref Vector2 tileCoord)
    {
        Size tile = _map._tileSize;
        float fDiffX = ((int)tileCoord.y % 2 == 1) ? tile.width / 2 : 0;
        return new Vector2(tileCoord.x * tile.width + fDiffX, (_map._mapSize.height - tileCoord.y - 1) * tile.height / 2);
    }

    /// <summary> Where the ray meets the transform's local XY plane, in its local coordinates. </summary>
    public static Vector2 RayCrossWithPlaneXY(Ray ray, Transform t)
    {
        Vector3 o = t.InverseTransformPoint(ray.origin);
        Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
        if (d.z != 0)
        {
            o -= d * (o.z / d.z);
        }
        return new Vector2(o.x, o.y);
    }
}
