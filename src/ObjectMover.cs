/*
 * Spins an object about Z and moves it back and forth along X and Y in local space. Each axis
 * keeps the distance travelled since Start and reverses when it passes its max while moving
 * forward or its min while moving back. A negative starting velocity becomes a reversed direction
 * with a positive speed.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour {
    public float Rotate;

    [Space(10)]
    public float xMin;
    public float xMax;
    public float xVelocity;
    /// <summary>
    /// An offset built up since Start, not a position, so xMin and xMax are measured from where the
    /// object started.
    /// </summary>
    private float m_xDistance;

    [Space(10)]
    public float yMin;
    public float yMax;
    public float yVelocity;
    private float m_yDistance;

    private int m_xDirection = 1;
    private int m_yDirection = 1;


    void Start ()
    {
        // Speed is stored as a positive number plus a sign, so the bounce checks only ever need to
        // flip the direction.
        if (yVelocity < 0)
        {
            m_yDirection *= -1;
            yVelocity *= -1;
        }
        if (xVelocity < 0)
        {
            m_xDirection *= -1;
            xVelocity *= -1;
        }

    }

    void Update () {

        if (Rotate != 0)
        {
            transform.Rotate(0, 0, Rotate * Time.deltaTime);
        }
        

        // Both axes move whenever either velocity is nonzero; an axis with zero velocity simply
        // adds zero.
        if (xVelocity != 0 || yVelocity != 0)
        {
            float dx = m_xDirection * xVelocity * Time.deltaTime;
            m_xDistance += dx;
            
            float dy = m_yDirection * yVelocity * Time.deltaTime;
            m_yDistance += dy;

            transform.localPosition = new Vector3(transform.localPosition.x + dx, transform.localPosition.y + dy, transform.localPosition.z);

            // Reversal is checked after the step, so the object can pass a limit by up to one
            // frame's step. For example, with xMax 2, a step of 0.3 from 1.8 reaches 2.1 before
            // turning back.
            if (m_xDirection > 0 && m_xDistance >= xMax || m_xDirection < 0 && m_xDistance <= xMin)
            {
                m_xDirection *= -1;
            }

            if (m_yDirection > 0 && m_yDistance >= yMax || m_yDirection < 0 && m_yDistance <= yMin)
            {
                m_yDirection *= -1;
            }
        }

    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Draws the X range as a line at y 0, based on the current position, so the line moves
        // along with the object.
        Gizmos.DrawLine(new Vector3(transform.localPosition.x + xMin, 0), new Vector3(transform.localPosition.x + xMax, 0));
    }

}
