/*
 * Snapshot of a mesh as plain lists that Unity serialization can store. It covers vertices,
 * triangles of submesh 0, the first UV channel, normals and vertex colours. GetMesh builds a new
 * Mesh from the lists and recalculates bounds and tangents, because tangents are not stored.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

[System.Serializable]
class SerializableMeshInfo
{
    [SerializeField]
    public List<Vector3> vertices = new List<Vector3>();
    [SerializeField]
    public List<int> triangles = new List<int>();
    [SerializeField]
    public List<Vector2> uv = new List<Vector2>();
    [SerializeField]
    public List<Vector3> normals = new List<Vector3>();
    [SerializeField]
    public List<Color> colors = new List<Color>();

    public SerializableMeshInfo(Mesh m)
    {
        // Only submesh 0 and UV channel 0 are copied, so other submeshes and UV sets are lost in
        // the snapshot.
        m.GetVertices(vertices);
        m.GetTriangles(triangles, 0);
        m.GetUVs(0, uv);
        m.GetNormals(normals);
        m.GetColors(colors);
    }

    public Mesh GetMesh()
    {
        var m = new Mesh();

        // Vertices are set before triangles because triangle indices are checked against the
        // current vertex count.
        m.SetVertices(vertices);
        m.SetTriangles(triangles, 0);
        m.SetUVs(0, uv);
        m.SetNormals(normals);
        m.SetColors(colors);

        m.RecalculateBounds();
        // Tangents are rebuilt from the restored normals and UVs.
        m.RecalculateTangents();

        return m;
    }
}
