using UnityEngine;

/// <summary> Width and height of a map (in tiles) or of a tile (in pixels). </summary>
public struct Size
{
    public float width;
    public float height;
}

/// <summary>
/// Staggered tile map on the world map's Map/BG; its layers are children named by layer.
/// </summary>
public class TMXTiledMap : MonoBehaviour
{
    public Size _mapSize;
    public Size _tileSize;

    public TMXLayer getLayer(string strName)
    {
        Transform t = transform.Find(strName);
        TMXLayer layer = t != null ? t.GetComponent<TMXLayer>() : null;
        if (layer != null)
        {
            layer._map = this;
        }
        return layer;
    }
}
