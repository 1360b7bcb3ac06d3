using UnityEngine;

// Flight model of the local player's plane (the project's version of the Standard Assets aeroplane controller).
// Unity_AeroplaneUserControl4Axis calls Move() once per FixedUpdate with the pilot's roll, pitch, yaw and throttle.
[RequireComponent(typeof(Rigidbody))]
public class Unity_AirplanePhysics : MonoBehaviour
{
    #region Variables
    public static Unity_AirplanePhysics instance;

    public Rigidbody m_Rigidbody;

    // Speed the plane reaches at full throttle; the race course also builds its time to beat from it.
    public float TopSpeed = 50f;

    public bool HasFlaps = true;

    [SerializeField] private float maxEnginePower = 40f;        // engine force at full throttle
    [SerializeField] private float liftFactor = 0.012f;         // lift = liftFactor * forward speed^2 (a 1 kg plane lifts off near 28 m/s)
    [SerializeField] private float zeroLiftSpeed = 300f;        // the wings give no more lift at this speed
    [SerializeField] private float rollEffect = 1f;
    [SerializeField] private float pitchEffect = 1f;
    [SerializeField] private float yawEffect = 0.2f;
    [SerializeField] private float bankedTurnEffect = 0.5f;     // how much a banked plane turns by itself
    [SerializeField] private float aerodynamicEffect = 0.02f;   // how fast the flight path follows the nose
    [SerializeField] private float autoTurnPitch = 0.5f;        // nose up while banking, so the turn holds its height
    [SerializeField] private float autoRollLevel = 0.2f;        // wings level themselves without roll input
    [SerializeField] private float autoPitchLevel = 0.2f;       // nose levels itself without pitch input
    [SerializeField] private float airBrakesEffect = 3f;
    [SerializeField] private float throttleChangeSpeed = 0.3f;
    [SerializeField] private float dragIncreaseFactor = 0.001f; // drag grows with speed
    [SerializeField] private float flapsLiftEffect = 0.5f;      // extra lift at full flaps
    [SerializeField] private float flapsDragEffect = 0.05f;     // extra drag at full flaps
    [SerializeField] private float flapsChangeSpeed = 1f;
    [SerializeField] private float groundStopSpeed = 0.5f;      // a plane rolling slower than this on the ground with no throttle stops

    public float Altitude { get; private set; }
    public float ForwardSpeed { get; private set; }
    public float Throttle { get; private set; }
    public float FlapsPosition { get; private set; }

    // Set when the round is over or the plane is gone: the plane stops flying and is removed.
    [System.NonSerialized]
    public bool destroyPlane = false;

    // Raised by the speed boost ability (1 = normal).
    [System.NonSerialized]
    public float enginePowerMultiplier = 1f;

    private float rollInput, pitchInput, yawInput, throttleInput;
    private bool airBrakes;
    private float rollAngle, pitchAngle;
    private float bankedTurnAmount;
    private float aeroFactor;
    private float flapsTarget;
    private float originalDrag, originalAngularDrag;
    private bool onGround;
    private bool removing;

    private const int ALTITUDE_LAYERS = ~(1 << 2);   // every layer but Ignore Raycast
    #endregion

    #region Unity Callbacks
    void Awake()
    {
        instance = this;

        if (m_Rigidbody == null) m_Rigidbody = GetComponent<Rigidbody>();

        // drag changes during flight, so keep the values from the prefab
        originalDrag = m_Rigidbody.drag;
        originalAngularDrag = m_Rigidbody.angularDrag;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    // also while the plane is paused or hidden
    void FixedUpdate()
    {
        if (destroyPlane) Stop_And_Remove_Plane();
    }

    // collision messages come after the physics step, so they tell the next Move() whether the wheels are down
    void OnCollisionEnter(Collision collision)
    {
        onGround = true;
    }

    void OnCollisionStay(Collision collision)
    {
        onGround = true;
    }
    #endregion

    #region Flight
    public void Move(float roll, float pitch, float yaw, float throttle, bool useAirBrakes)
    {
        if (destroyPlane) return;

        rollInput = Mathf.Clamp(roll, -1f, 1f);
        pitchInput = Mathf.Clamp(pitch, -1f, 1f);
        yawInput = Mathf.Clamp(yaw, -1f, 1f);
        throttleInput = Mathf.Clamp(throttle, -1f, 1f);
        airBrakes = useAirBrakes;

        Calculate_Roll_And_Pitch_Angles();
        Auto_Level();
        Calculate_Forward_Speed();
        Control_Throttle();
        Move_Flaps();
        Calculate_Drag();
        Calculate_Aerodynamic_Effect();
        Calculate_Linear_Forces();
        Calculate_Torque();
        Stop_On_Ground();
        Calculate_Altitude();

        onGround = false;
    }

    // Lowers (+1) or raises (-1) the flaps by one notch: up, half, full.
    public void Change_Flaps(int direction)
    {
        if (!HasFlaps) return;

        flapsTarget = Mathf.Clamp01(flapsTarget + direction * 0.5f);
    }

    // Back to a plane at rest (or flying at the given throttle when it spawns in the air).
    public void Reset_Flight(float startThrottle)
    {
        destroyPlane = false;
        enginePowerMultiplier = 1f;
        Throttle = Mathf.Clamp01(startThrottle);
        flapsTarget = FlapsPosition = 0f;
        ForwardSpeed = 0f;
        Calculate_Altitude();

        if (pelsara_UI.instance != null) pelsara_UI.instance.SetFlapRotation(0f);
    }

    void Calculate_Roll_And_Pitch_Angles()
    {
        Vector3 flatForward = transform.forward;
        flatForward.y = 0;

        if (flatForward.sqrMagnitude > 0)
        {
            flatForward.Normalize();

            // angles of the nose and the wings against the horizon
            Vector3 localFlatForward = transform.InverseTransformDirection(flatForward);
            pitchAngle = Mathf.Atan2(localFlatForward.y, localFlatForward.z);

            Vector3 localFlatRight = transform.InverseTransformDirection(Vector3.Cross(Vector3.up, flatForward));
            rollAngle = Mathf.Atan2(localFlatRight.y, localFlatRight.x);
        }
    }

    void Auto_Level()
    {
        bankedTurnAmount = Mathf.Sin(rollAngle);

        if (rollInput == 0f)
        {
            rollInput = -rollAngle * autoRollLevel;
        }

        if (pitchInput == 0f)
        {
            pitchInput = -pitchAngle * autoPitchLevel;
            pitchInput -= Mathf.Abs(bankedTurnAmount * bankedTurnAmount * autoTurnPitch);
        }
    }

    void Calculate_Forward_Speed()
    {
        Vector3 localVelocity = transform.InverseTransformDirection(m_Rigidbody.velocity);
        ForwardSpeed = Mathf.Max(0f, localVelocity.z);
    }

    void Control_Throttle()
    {
        Throttle = Mathf.Clamp01(Throttle + throttleInput * Time.fixedDeltaTime * throttleChangeSpeed);
    }

    void Move_Flaps()
    {
        if (FlapsPosition == flapsTarget) return;

        FlapsPosition = Mathf.MoveTowards(FlapsPosition, flapsTarget, flapsChangeSpeed * Time.fixedDeltaTime);

        if (pelsara_UI.instance != null) pelsara_UI.instance.SetFlapRotation(FlapsPosition);
    }

    void Calculate_Drag()
    {
        float drag = originalDrag + m_Rigidbody.velocity.magnitude * dragIncreaseFactor + FlapsPosition * flapsDragEffect;

        m_Rigidbody.drag = airBrakes ? drag * airBrakesEffect : drag;

        // the faster the air flows past, the more it damps the plane's rotation (also when it tumbles)
        m_Rigidbody.angularDrag = originalAngularDrag * m_Rigidbody.velocity.magnitude;
    }

    void Calculate_Aerodynamic_Effect()
    {
        if (m_Rigidbody.velocity.sqrMagnitude <= 0f) return;

        // the more the plane flies along its nose, the more the air pulls the velocity onto the nose
        aeroFactor = Vector3.Dot(transform.forward, m_Rigidbody.velocity.normalized);
        aeroFactor *= aeroFactor;

        m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, transform.forward * ForwardSpeed,
                                            aeroFactor * ForwardSpeed * aerodynamicEffect * Time.fixedDeltaTime);

        // and the tail turns the nose towards where the plane is going, harder the faster it flies
        m_Rigidbody.rotation = Quaternion.Slerp(m_Rigidbody.rotation,
                                                Quaternion.LookRotation(m_Rigidbody.velocity, transform.up),
                                                aerodynamicEffect * m_Rigidbody.velocity.magnitude * Time.fixedDeltaTime);
    }

    void Calculate_Linear_Forces()
    {
        // engine thrust fades out at the top speed; more power (boost) moves that limit up with its square root, as drag grows with speed^2
        float speedLimit = Mathf.Max(0.01f, TopSpeed * Mathf.Sqrt(enginePowerMultiplier));
        float thrust = Throttle * maxEnginePower * enginePowerMultiplier * Mathf.Clamp01(1f - ForwardSpeed / speedLimit);
        Vector3 forces = thrust * transform.forward;

        // lift works at right angles to the flight path, in the plane's up direction
        Vector3 liftDirection = Vector3.Cross(m_Rigidbody.velocity, transform.right).normalized;
        float zeroLiftFactor = Mathf.InverseLerp(zeroLiftSpeed, 0f, ForwardSpeed);
        float liftPower = ForwardSpeed * ForwardSpeed * liftFactor * (1f + FlapsPosition * flapsLiftEffect) * zeroLiftFactor * aeroFactor;
        forces += liftPower * liftDirection;

        m_Rigidbody.AddForce(forces);
    }

    void Calculate_Torque()
    {
        Vector3 torque = Vector3.zero;
        torque += pitchInput * pitchEffect * transform.right;
        torque += yawInput * yawEffect * transform.up;
        torque += -rollInput * rollEffect * transform.forward;
        torque += bankedTurnAmount * bankedTurnEffect * transform.up;

        // control surfaces only bite when air flows over them
        m_Rigidbody.AddTorque(torque * ForwardSpeed * aeroFactor);
    }

    void Stop_On_Ground()
    {
        // wheel friction: a slow plane on the ground with the engine idle comes to a full stop (landing checks test for zero speed)
        if (onGround && Throttle <= 0f && throttleInput <= 0f && m_Rigidbody.velocity.magnitude < groundStopSpeed)
        {
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
            ForwardSpeed = 0f;
        }
    }

    void Calculate_Altitude()
    {
        // height above the ground below; a ray that hits the plane itself goes on from just under that hit
        Vector3 origin = transform.position;
        RaycastHit hit;

        for (int i = 0; i < 4; i++)
        {
            if (!Physics.Raycast(origin, Vector3.down, out hit, Mathf.Infinity, ALTITUDE_LAYERS, QueryTriggerInteraction.Ignore)) break;

            if (hit.transform.root != transform.root)
            {
                Altitude = transform.position.y - hit.point.y;
                return;
            }

            origin = hit.point + Vector3.down * 0.01f;
        }

        Altitude = transform.position.y;
    }

    void Stop_And_Remove_Plane()
    {
        if (removing) return;
        removing = true;

        Throttle = 0f;
        ForwardSpeed = 0f;
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.angularVelocity = Vector3.zero;
        m_Rigidbody.isKinematic = true;

        Destroy(gameObject);
    }
    #endregion
}
