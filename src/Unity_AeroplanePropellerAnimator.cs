using UnityEngine;

// Spins the propeller of the local plane with its throttle, and swaps the solid propeller for a blurred disc at speed.
// Remote planes spin their own propellers (pelsara_MP_Remote_Plane), so the animator switches itself off there.
public class Unity_AeroplanePropellerAnimator : MonoBehaviour
{
    [SerializeField] private Transform m_PropellorModel;                // the propeller mesh
    [SerializeField] private Transform m_PropellorBlur;                 // the blurred disc shown at speed
    [SerializeField] private Texture2D[] m_PropellorBlurTextures;       // more blurred with each texture
    [SerializeField] private float m_ThrottleBlurStart = 0.25f;         // throttle at which the blur starts
    [SerializeField] private float m_ThrottleBlurEnd = 0.5f;            // throttle of the most blurred texture
    [SerializeField] private float m_MaxRpm = 2000f;
    [SerializeField] private Vector3 rotationAxis = Vector3.forward;    // propeller axis in the model's own space

    private Unity_AirplanePhysics airplane;
    private Renderer propellorModelRenderer;
    private Renderer propellorBlurRenderer;
    private int propellorBlurState = -1;

    void Awake()
    {
        airplane = GetComponentInParent<Unity_AirplanePhysics>();

        if (airplane == null || m_PropellorModel == null)
        {
            enabled = false;
            return;
        }

        propellorModelRenderer = m_PropellorModel.GetComponent<Renderer>();
        if (m_PropellorBlur != null) propellorBlurRenderer = m_PropellorBlur.GetComponent<Renderer>();
    }

    void Update()
    {
        // a frozen (paused or hidden) plane keeps its propeller as it is
        if (airplane.m_Rigidbody.isKinematic) return;

        float throttle = airplane.Throttle;

        // rpm to degrees per second
        m_PropellorModel.Rotate(rotationAxis * (m_MaxRpm * throttle * 6f * Time.deltaTime));

        if (propellorBlurRenderer == null || m_PropellorBlurTextures == null || m_PropellorBlurTextures.Length == 0) return;

        int newBlurState = -1;
        if (throttle > m_ThrottleBlurStart)
        {
            float blur = Mathf.InverseLerp(m_ThrottleBlurStart, m_ThrottleBlurEnd, throttle);
            newBlurState = Mathf.FloorToInt(blur * (m_PropellorBlurTextures.Length - 1));
        }

        if (newBlurState == propellorBlurState) return;
        propellorBlurState = newBlurState;

        if (propellorBlurState < 0)
        {
            if (propellorModelRenderer != null) propellorModelRenderer.enabled = true;
            propellorBlurRenderer.enabled = false;
        }
        else
        {
            if (propellorModelRenderer != null) propellorModelRenderer.enabled = false;
            propellorBlurRenderer.enabled = true;
            propellorBlurRenderer.material.mainTexture = m_PropellorBlurTextures[propellorBlurState];
        }
    }
}
