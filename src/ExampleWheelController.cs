using UnityEngine;

/// <summary>
/// This is an example top-down "wheel" controller.
/// It's not complicated, mind you, but it should give you an idea of how objects can be animated with motion vectors.
/// </summary>
public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    // Unity lifecycle methods

    void Start() {

        // Needs a Rigidbody on the same object.
        m_Rigidbody = GetComponent<Rigidbody>();
        // might need to increase this, your milage may vary
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update() {

        // Up arrow gives negative torque around local X, and it wins when both keys are held.
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0, 0), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0, 0), ForceMode.Acceleration);

        // for the most accurate velocity, this should be computed in FixedUpdate() instead
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f;

        // For example, an angular velocity x of -30 gives 0.3, which is clamped to 0.25.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
    
    /// <summary>
    /// Property IDs are looked up once here rather than by string every frame.
    /// </summary>
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
