/*
 * Builds a mesh of staggered diamonds on the attached MeshFilter, each diamond made of two
 * separate triangles. It draws each triangle's outline as debug lines through marker GameObjects
 * placed at the vertices under the Player-tagged object. Awake finds that parent and builds the
 * mesh. Update draws the outlines and rebuilds the mesh once whenever ResetPic is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlaneRender : MonoBehaviour
{
    private Mesh mesh;
    private Transform trans;
    /// <summary>
    /// UV for each of the six corners of a diamond, indexed by corner; it must hold at least six
    /// entries.
    /// </summary>
    public Vector2[]    vUV;
    public bool         ResetPic;

    /// <summary>
    /// Marker objects, three per triangle in triangle order; Update reads them in groups of three.
    /// </summary>
    private List<GameObject> vPoslist = new List<GameObject>();

    public float fScale = 1;
    void Awake()
    {
        trans = GameObject.FindGameObjectWithTag("Player").transform;
        CreateTriangle();
    }

    /// <summary>
    /// Appends three markers per triangle, each named by its vertex index and placed at that
    /// vertex's position. Existing markers are kept, so Update draws these triangles as well.
    /// </summary>
    public void ResetUV()
    {
        Vector2[] uvArray = mesh.uv;
        Vector3[] vertArray = mesh.vertices;
        int[] triangleArray = mesh.triangles;
        int t = 0;
        while (t < triangleArray.Length)
        {
            GameObject obj = new GameObject();
            int i = triangleArray[t++];
            obj.name = i.ToString();
            obj.transform.parent = trans;
            obj.transform.position = vertArray[i];
            vPoslist.Add(obj);

            obj = new GameObject();
            obj.transform.parent = trans;
            i = triangleArray[t++];
            obj.name = i.ToString();
            obj.transform.position = vertArray[i];
            vPoslist.Add(obj);

            obj = new GameObject();
            obj.transform.parent = trans;
            i = triangleArray[t++];
            obj.name = i.ToString();
            obj.transform.position = vertArray[i];
            vPoslist.Add(obj);
        }
    }

    private void CreateTriangle()
    {
        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        if (mf == null)
        {
            mf = gameObject.AddComponent<MeshFilter>();
        }

        mesh = mf.mesh;

        List<Vector3>   vTriangle  = new List<Vector3>();
        List<Vector2>   vUVs        = new List<Vector2>();
        List<int>      vIndices   = new List<int>();

        // w is half a diamond's width and h its full width, which is also the column spacing; ww
        // is half its height. With fScale 1: w is 72, h is 144 and ww is about 35.56.
        float w = 360.0f/5 * fScale;
        float h = 144.0f * fScale;

        float ww = 35.555557f * fScale;

        int idx = 0;

        // Template diamond as two triangles: 0, 1, 2 are the top, bottom and left corners; 3, 4, 5
        // are the top, right corner and bottom. With fScale 1 the top corner is at x -216, z 640.
        Vector3[] oOneDiamond = new Vector3[6];
        for (int i = 0; i < 6; i++)
        {
            oOneDiamond[i] = Vector3.zero;
        }
        oOneDiamond[0].x = -360 + h;
        oOneDiamond[0].z = 640;
        oOneDiamond[1].x = oOneDiamond[0].x;
        oOneDiamond[1].z = oOneDiamond[0].z - ww * 2.0f;

        oOneDiamond[2].z = oOneDiamond[0].z - ww;
        oOneDiamond[2].x = oOneDiamond[0].x - w;

        oOneDiamond[3] = oOneDiamond[0];

        oOneDiamond[4].z = oOneDiamond[2].z;
        oOneDiamond[4].x = oOneDiamond[0].x + w;

        oOneDiamond[5] = oOneDiamond[1];

        // Markers from a previous build are destroyed before new ones are made.
        for (int lstIdx = 0; lstIdx < vPoslist.Count; lstIdx++ )
        {
            GameObject.Destroy(vPoslist[lstIdx]);
        }

        vPoslist.Clear();

        // 36 rows of 6 diamonds, each row ww lower than the one before; odd rows shift left by
        // half a diamond so rows interlock. No vertex is shared, giving 1296 vertices and 432
        // triangles, with each index equal to its vertex number.
        for (int row = 0; row < 36; row++)
            {
            float offset_x = 0;
            float offset_z = -row * ww;
            if (row % 2 != 0)
            {
                offset_x = -w;
            }

            for (int col = 0; col < 6; col++)
            {
                for (int corner = 0; corner < 6; corner++)
                {
                    Vector3 ver = Vector3.zero;
                    ver.x = oOneDiamond[corner].x + offset_x + col * h;
                    ver.z = oOneDiamond[corner].z + offset_z;
                    vTriangle.Add(ver);

                    vIndices.Add(idx++);

                    GameObject obj = new GameObject();
                    obj.name = (idx - 1).ToString();
                    obj.transform.parent = trans;
                    obj.transform.position = ver;

                    vUVs.Add(vUV[corner]);

                    vPoslist.Add(obj);
                }
            }
        }

        Vector3[] vertArray = new Vector3[vTriangle.Count];
        for (int i = 0; i < vTriangle.Count; i++)
        vertArray[i] = vTriangle[i];

        int[] triangleArray = new int[vIndices.Count];
        for (int i = 0; i < vIndices.Count; i++)
        triangleArray[i] = vIndices[i];

        Vector2[] uvs = new Vector2[vUVs.Count];
        Vector2[] normals = new Vector2[vUVs.Count];
        Vector2[] tangent = new Vector2[vUVs.Count];
        for (int i = 0; i < vUVs.Count; i++)
            uvs[i] = vUVs[i];

        // Vertices are assigned before triangles so every new index refers to an existing vertex.
        mesh.vertices = vertArray;
        mesh.triangles = triangleArray;
        mesh.uv = uvs;
    }

    private void Update()
    {
        int t = 0;
        // Assumes the marker count is a multiple of three.
        while (t < vPoslist.Count)
        {
            Vector3 one = vPoslist[t++].transform.position;
            Vector3 two = vPoslist[t++].transform.position;
            Vector3 three = vPoslist[t++].transform.position;

            Debug.DrawLine(one, two);
            Debug.DrawLine(two, three);
            Debug.DrawLine(one, three);
        }

        if (ResetPic)
        {
            ResetPic = false;
            CreateTriangle();
        }
    }
}
