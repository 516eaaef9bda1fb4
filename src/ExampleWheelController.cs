/*
 * Spins a rigidbody wheel about its local x axis with the up and down arrow keys. Each frame it
 * passes the spin rate to a renderer's material as a clamped blur amount.
 */
using UnityEngine;

/// <summary>
/// A simple wheel controller that also sets a shader property used for motion blurring.
/// </summary>
public class ExampleWheelController : MonoBehaviour
{
    /// <summary>
    /// Acceleration to apply.
    /// </summary>
    public float acceleration;

    /// <summary>
    /// Renderer to set blur amount for.
    /// </summary>
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Lifts Unity's default angular speed limit so the applied torque can keep speeding the
        // wheel up.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(-1 * acceleration, 0, 0, ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(1 * acceleration, 0, 0, ForceMode.Acceleration);
        }
        
        // Spin is turned into a blur amount by dividing by 100. For example, an x angular velocity
        // of -30 gives 0.3, which the clamp below cuts to 0.25.
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f;

        // Update blur amount.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
}
