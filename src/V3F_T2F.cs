using UnityEngine;

// vertex coords and texture coords
class V3F_T2F
{
    /// <summary>
    /// One vertex: a position plus a texture coordinate.
    /// </summary>
    public Vector3 vertices;
    public Vector2 texCoords;
}

// a Quad of V3F_T2F
class V3F_T2F_Quad
{
    /// <summary>
    /// Corners are allocated up front, so they are never null after construction.
    /// </summary>
    public V3F_T2F tl = new V3F_T2F();
    public V3F_T2F bl = new V3F_T2F();
    public V3F_T2F tr = new V3F_T2F();
    public V3F_T2F br = new V3F_T2F();
}
