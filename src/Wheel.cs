/*
 * Flags contact with Road or Wall layers and, during play, compares wheel spin with the car's
 * forward speed each physics step, emitting one slip particle at the tyre contact when the ratio
 * leaves 0.7 to 5. Awake caches the body, collider and parent car that the other methods use.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
    [HideInInspector] public bool Ground;
    /// <summary>
    /// Body speed over rolling speed; 1 is pure rolling and is also the value returned off the
    /// ground.
    /// </summary>
    [HideInInspector] public float Slip = 1f;

    public bool ParticlesOnSlip;

    private Rigidbody2D m_rigidbody2D;
    private CircleCollider2D m_collider;
    private Car m_car;

    public CircleCollider2D Collider
    {
        get { return m_collider;}
    }

    public Rigidbody2D Rigidbody
    {
        get { return m_rigidbody2D;}
    }

    private void Awake()
    {
        m_rigidbody2D = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<CircleCollider2D>();
        m_car = GetComponentInParent<Car>();
        Ground = false;
    }

    public void OnEnable()
    {
        Car.CarLose += CarLose;
    }

    public void OnDisable()
    {
        Car.CarLose -= CarLose;
    }

    private void CarLose(Car.LoseReason loseReason)
    {
        m_rigidbody2D.angularDrag = 10f;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Shifting one by the layer index gives that layer's mask bit, so the AND is nonzero only
        // for Road or Wall.
        if ((LayerMask.GetMask("Road", "Wall") & (1 << collision.gameObject.layer)) != 0)
        {
            Ground = true;
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if ((LayerMask.GetMask("Road", "Wall") & (1 << collision.gameObject.layer)) != 0)
        {
            Ground = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if ((LayerMask.GetMask("Road", "Wall") & (1 << collision.gameObject.layer)) != 0)
        {
            Ground = false;
        }
    }

    public void FixedUpdate()
    {
        if (GameController.Instance.GameStarted && Ground && ParticlesOnSlip && m_car.SlipPS != null)
        {

            Slip = CalculateSlip();

            if (Slip < 0.7f || Slip > 5f)
            {
                m_car.SlipPS.transform.position = transform.position;
                m_car.SlipPS.transform.localPosition = new Vector3(m_car.SlipPS.transform.localPosition.x, m_car.SlipPS.transform.localPosition.y - m_collider.radius, m_car.SlipPS.transform.localPosition.z);
                m_car.SlipPS.Emit(1);
            }
        }
    }

    public float CalculateSlip()
    {
        if (Ground)
        {
            float circleLength = m_collider.radius * 2 * Mathf.PI;
            // Degrees per second over 360 gives turns per second, and times circumference gives
            // rolling speed; radius 0.5 at -360 gives about -3.14.
            float ground = m_rigidbody2D.angularVelocity / 360 * circleLength;
            float air = Vector2.Dot(m_car.transform.right, m_rigidbody2D.velocity);
            // Negative spin rolls forward along the car's right, so a forward speed of 3.14 over
            // -3.14 gives slip 1.
            float slip = -1f * air / ground;
            return slip;
        }
        else
        {
            return 1f;
        }
    }
}
