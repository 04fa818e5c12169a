/*
 * Implements a polygon wall that requires a collider, a mesh, a line renderer and a sorting group.
 * Start caches these components. In play mode only, it builds the displayed mesh from the
 * serialized m_meshInfo, leaving no mesh when that is null. GetUVs turns path points into texture
 * coordinates, with optional scaling per axis.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using USceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(SortingGroup))]
public class Wall : MonoBehaviour
{
    protected PolygonCollider2D polygon;
    protected MeshFilter meshFilter;
    protected LineRenderer lineRenderer;

    private int pathIndex = 0;
    public float zPosition = 0.02f;

    public bool WithLineRenderer = true;
    public bool InvertLineRenderer = false;
    public bool UVScaleX;
    public bool UVScaleY;

    [SerializeField]
    private SerializableMeshInfo m_meshInfo;

    private SortingGroup m_sortingGroup;

    #region Unity Methods

    void Start()
    {
        polygon = gameObject.GetComponent<PolygonCollider2D>();
        lineRenderer = gameObject.GetComponent<LineRenderer>();

        meshFilter = gameObject.GetComponent<MeshFilter>();
        m_sortingGroup = gameObject.GetComponent<SortingGroup>();

        if (Application.isPlaying)
        {
            // In edit mode the mesh filter is left unchanged.
            meshFilter.mesh = (m_meshInfo == null) ? null : m_meshInfo.GetMesh();
        }
    }

    private Vector2[] GetUVs(Vector2[] path)
    {
        var minVect = new Vector2(path.Min(v => v.x), path.Min(v => v.y));
        var maxVect = new Vector2(path.Max(v => v.x), path.Max(v => v.y));
        var size = maxVect - minVect;

        var inverseSize = new Vector2(1f / size.x, 1f / size.y);
        var uVs = new Vector2[path.Length];
        for (int i = 0; i < uVs.Length; i++)
        {
            // The path's minimum is not subtracted. For example, with UVScaleX and x spanning 2 to
            // 6, the width is 4 and x = 6 maps to 1.5, so the texture repeats once per path width.
            // Without the flag, coordinates stay in world units and repeat once per unit.
            uVs[i].x = ((UVScaleX) ? path[i].x * inverseSize.x : path[i].x);
            uVs[i].y = ((UVScaleY) ? path[i].y * inverseSize.y : path[i].y);
        }

        return uVs;
    }

    #endregion
}
