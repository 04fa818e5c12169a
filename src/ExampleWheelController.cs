/*
 * Spins a rigidbody wheel about its local x axis with the up and down arrow keys. It passes the
 * spin rate to a motion-vector material as a clamped amount.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount  = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // This raises the spin cap to 100 rad/s so the wheel can spin fast.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // The amount is the spin divided by 100, with the sign flipped. For example, -20 rad/s
        // gives 0.2. The clamp below saturates at 25 rad/s either way.
        float amt = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amt, -0.25f, 0.25f));
        }
    }
}
