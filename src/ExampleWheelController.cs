using UnityEngine;

public class ExampleWheelController : MonoBehaviour {

    public float acceleration;

    // Set a reference to the object holding your motion vectors here
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;
    static class Uniforms {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start () {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raised above Unity's default cap so the torque can keep spinning the wheel faster.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update () {
        // This is just dirty code to control my wheels, don't use it in your own project.
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0, 0), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0, 0), ForceMode.Acceleration);

        // Update the motion vector renderer
        // This is done on the update loop so it avoids spamming OnWillRenderObject mids / late frame conditions in this simple
        // example. Ideally this could happen only once at the moment your rigidbody transform moved.
        float amount = -m_Rigidbody.angularVelocity.x / 100f;

        // An angular x of -10 rad/s gives amount 0.1. The clamp keeps the shader value within
        // ±0.25, which is reached at 25 rad/s either way.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
    }
}
