/*
 * Draws a full-screen gradient backdrop as a six-vertex mesh made of two stacked quads, placed on
 * the main camera's view frustum. The bottom pair of vertices takes BottomColor, the pair at y=0
 * takes MiddleColor and the top pair takes TopColor. In edit mode, OnValidate builds the whole
 * mesh. In play mode, Start only resizes the existing shared mesh to the camera, and Update
 * recolors it when a color field no longer matches. Every frame the object follows the camera in x
 * and y.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
[ExecuteInEditMode]
public class BackgroundGradient : MonoBehaviour
{
    public MeshFilter m_meshFilter;
    private Mesh m_mesh;

    public Color TopColor     = Color.white;
    public Color MiddleColor  = Color.white;
    public Color BottomColor  = Color.white;

    /// <summary>
    /// This one buffer is reused for every color write. It has one entry per vertex, ordered
    /// bottom, bottom, middle, middle, top, top.
    /// </summary>
    private Color32[] m_colors = new Color32[6];
    /// <summary>
    /// These scale the frustum corner coordinates. For example, an xScale of 1.2 turns a corner x
    /// of -10 into -12, which widens the backdrop past the screen edge.
    /// </summary>
    public  float     yScale   = 1f;
    public  float     xScale   = 1f;

    void Start()
    {
        m_meshFilter = gameObject.GetComponent<MeshFilter>();
        UpdateMeshVertices();
    }

    public void Update()
    {
        // The z is kept, so the mesh stays at its own depth while it tracks the camera across the
        // screen.
        transform.position = new Vector3(
            Camera.main.transform.position.x,
            Camera.main.transform.position.y, transform.position.z);

        if (Application.isPlaying && m_meshFilter.sharedMesh != null)
        {
            // Each color pair shares one value, so checking vertices 0, 2 and 4 covers all three
            // bands. The colors are only rewritten when a field differs.
            if (m_meshFilter.sharedMesh.colors[0] != BottomColor ||
                m_meshFilter.sharedMesh.colors[2] != MiddleColor ||
                m_meshFilter.sharedMesh.colors[4] != TopColor)
            {
                UpdateColors();
            }
        }
    }

    private void OnValidate()
    {
        // Only edit mode rebuilds the mesh here. Play mode relies on Start and Update instead.
        if (!Application.isPlaying)
            UpdateMesh();
    }

    /** NOTE: WE uses this instead of UpdateMesh in app beause in UpdateMesh we recreate vertices and triangles variables when in this method we just update vertices*/

    private void UpdateMeshVertices()
    {
        // This only moves vertices of a mesh that is already assigned. With no shared mesh, or
        // outside play mode, it does nothing.
        if (!Application.isPlaying || m_meshFilter?.sharedMesh == null)
            return;

        var frustumCorners = new Vector3[4];

        // The corners are taken on a plane 500 units nearer than the far clip plane, so the
        // backdrop sits just in front of where the camera stops drawing.
        Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), Camera.main.farClipPlane - 500f, Camera.MonoOrStereoscopicEye.Mono, frustumCorners);

        for (var i = 0; i < frustumCorners.Length; i++)
        {
            frustumCorners[i].x *= xScale;
            frustumCorners[i].y *= yScale;
        }

        var vertices = new Vector3[6];
        vertices[0] = frustumCorners[0];
        vertices[1] = frustumCorners[3];
        // The two middle vertices reuse the left and right corner x and z but sit at y=0, which
        // splits each side into a lower and an upper band.
        vertices[2] = new Vector3(frustumCorners[0].x, 0f, frustumCorners[0].z);
        vertices[3] = new Vector3(frustumCorners[3].x, 0f, frustumCorners[3].z);
        vertices[4] = frustumCorners[1];
        vertices[5] = frustumCorners[2];
        m_meshFilter.sharedMesh.vertices = vertices;
    }


    private void UpdateMesh()
    {
        var frustumCorners = new Vector3[4];

        Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), Camera.main.farClipPlane - 500f, Camera.MonoOrStereoscopicEye.Mono, frustumCorners);

        for (var i = 0; i < frustumCorners.Length; i++)
        {
            frustumCorners[i].x *= xScale;
            frustumCorners[i].y *= yScale;
        }

        var vertices = new Vector3[6];
        var triangles = new int[12];
        Color[] colors = new Color[6];

        vertices[0] = frustumCorners[0];
        vertices[1] = frustumCorners[3];
        vertices[2] = new Vector3(frustumCorners[0].x, 0f, frustumCorners[0].z);
        vertices[3] = new Vector3(frustumCorners[3].x, 0f, frustumCorners[3].z);
        vertices[4] = frustumCorners[1];
        vertices[5] = frustumCorners[2];

        // These are two quads of two triangles each: 0-2-1 and 2-3-1 cover the lower band, and
        // 2-4-3 and 4-5-3 cover the upper band.
        triangles[0] = 0;
        triangles[1] = 2;
        triangles[2] = 1;
        triangles[3] = 2;
        triangles[4] = 3;
        triangles[5] = 1;
        triangles[6] = 2;
        triangles[7] = 4;
        triangles[8] = 3;
        triangles[9] = 4;
        triangles[10] = 5;
        triangles[11] = 3;

        m_colors[0] = BottomColor;
        m_colors[1] = BottomColor;
        m_colors[2] = MiddleColor;
        m_colors[3] = MiddleColor;
        m_colors[4] = TopColor;
        m_colors[5] = TopColor;

        // The mesh is created once and reused by later calls. It is assigned through
        // MeshFilter.mesh, which is also the sharedMesh that play mode reads.
        if (m_mesh == null)
        {
            m_mesh = new Mesh();
            m_meshFilter = gameObject.GetComponent<MeshFilter>();
            m_meshFilter.mesh = m_mesh;
        }


        // Vertices go in before triangles, so a new mesh already has the six vertices the indices
        // 0 to 5 refer to.
        m_mesh.vertices = vertices;
        m_mesh.triangles = triangles;
        m_mesh.colors32 = m_colors;
    }

    public void UpdateColors()
    {
        // Without a shared mesh there is nothing to recolor.
        if (m_meshFilter.sharedMesh == null)
            return;
        m_colors[0] = BottomColor;
        m_colors[1] = BottomColor;
        m_colors[2] = MiddleColor;
        m_colors[3] = MiddleColor;
        m_colors[4] = TopColor;
        m_colors[5] = TopColor;

        m_meshFilter.sharedMesh.colors32 = m_colors;
    }
}
