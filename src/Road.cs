/*
 * A drawable road piece. Points added one at a time are optionally smoothed into a denser curve,
 * then sent both to a LineRenderer for display and to an EdgeCollider2D for physics. Points keeps
 * only the raw input; the renderer and collider get the smoothed result. SmoothLine fits separate
 * curves for x and y over the point index and samples between neighbours at roughly SegmentsWidth
 * spacing.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer), typeof(EdgeCollider2D))]
public class Road : MonoBehaviour
{
    public float MinDistance = 1f;
    [Range(0, 1)] public float SegmentsWidth = 0.1f;

    /// <summary>
    /// Raw input points. Points returns this same list, so callers see new points as they are
    /// added.
    /// </summary>
    private List<Vector2> m_points = new List<Vector2>();

    private LineRenderer m_renderer;
    private EdgeCollider2D m_collider;

    public List<Vector2> Points { get { return m_points; } }

    public void Awake()
    {
        m_renderer = GetComponent<LineRenderer>();
        m_collider = GetComponent<EdgeCollider2D>();
    }

    public void AddPoint(Vector2 pos)
    {
        // The minimum spacing filter applies only once more than two points exist, so the first
        // three points are always accepted.
        if (m_points.Count > 2 && Vector2.Distance(m_points[m_points.Count - 1], pos) < MinDistance) return;

        // A single point is stored but not sent to the renderer or collider until a second one
        // arrives.
        if (m_points.Count == 0)
        {
            m_points.Add(pos);
            return;
        }

        m_points.Add(pos);

        // A SegmentsWidth of 0 or 1 uses the raw points; any other value is the sample spacing.
        // The whole list is re-smoothed on every add, so the cost grows with road length.
        if (SegmentsWidth != 1 && SegmentsWidth != 0)
        {
            SetPoints(SmoothLine(m_points, SegmentsWidth));
        } else
        {
            SetPoints(m_points);
        }
    }

    public void SetPoints(List<Vector2> points)
    {
        // The renderer is resized to the new count before its positions are overwritten.
        m_renderer.positionCount = points.Count;
        for (int i = 0; i < points.Count; i++)
        {
            m_renderer.SetPosition(i, points[i]);
        }
        m_collider.points = points.ToArray();
    }

    public Vector2 GetEndPoint()
    {
        if (m_points.Count == 0) return Vector2.zero;
        return m_points[m_points.Count - 1];
    }

    /// <summary>
    /// Point i becomes key time i on both curves, so a time between i and i+1 falls between those
    /// two input points.
    /// </summary>
    public static List<Vector2> SmoothLine(List<Vector2> inputPoints, float segmentSize)
    {
        AnimationCurve curveX = new AnimationCurve();
        AnimationCurve curveY = new AnimationCurve();
        Keyframe[] keyframesX = new Keyframe[inputPoints.Count];
        Keyframe[] keyframesY = new Keyframe[inputPoints.Count];

        for (int pointCounter = 0; pointCounter < inputPoints.Count; pointCounter++)
        {
            keyframesX[pointCounter] = new Keyframe(pointCounter, inputPoints[pointCounter].x);
            keyframesY[pointCounter] = new Keyframe(pointCounter, inputPoints[pointCounter].y);
        }

        curveX.keys = keyframesX;
        curveY.keys = keyframesY;

        // Smooth tangents
        for (int pointCounter = 0; pointCounter < inputPoints.Count; pointCounter++)
        {
            // Gives each key matching in and out tangents, so the curves pass through every input
            // point without kinks.
            curveX.SmoothTangents(pointCounter, 0f);
            curveY.SmoothTangents(pointCounter, 0f);
        }

        var points = new List<Vector2>();

        for (int pointCounter = 0; pointCounter < inputPoints.Count; pointCounter++)
        {
            points.Add(inputPoints[pointCounter]);
            if (pointCounter + 1 < inputPoints.Count)
            {
                var d = Vector3.Distance(inputPoints[pointCounter], inputPoints[pointCounter + 1]);

                // For example, a gap of 0.35 with size 0.1 gives 3, which adds samples at times
                // i+1/3 and i+2/3. Gaps shorter than twice the size add no samples.
                var maxCounter = (int)(d / segmentSize);

                for (int segmentCounter = 1; segmentCounter < maxCounter; segmentCounter++)
                {
                    var ratio = ((float)segmentCounter / maxCounter) + pointCounter;

                    // The Vector3 is converted to Vector2 when added, dropping z.
                    Vector3 output = new Vector3(curveX.Evaluate(ratio), curveY.Evaluate(ratio));

                    points.Add(output);
                }
            }
        }

        return points;
    }
}
