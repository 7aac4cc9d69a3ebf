/*
 * Spins a rigidbody wheel about its local X axis with the arrow keys and passes its spin rate to a
 * shader property.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;

    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // A cap of 100 means the division by 100 below spans -1 to 1 before clamping.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // We get the angular velocity of wheel, convert it to a value between [-0.25;0.25] and pass it to the material _MotionAmount
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100;
        // Example: an X angular velocity of -30 gives 0.3, clamped to 0.25; without a renderer
        // nothing is set.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
}
