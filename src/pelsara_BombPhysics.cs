/*
 * A pooled bomb that rides along with a parent transform until fired, then flies under rigidbody
 * physics and detonates when it hits anything or drops below minYPosition. Load_Bomb_On_Plane
 * resets the bomb, attaches it to a parent and clears ready, so Update grows it from zero scale;
 * Fire succeeds only once that growth finishes. Before firing, LateUpdate snaps it to the parent
 * each frame. Blow hides the bomb, plays particles and starts destroyInSeconds, which Update
 * counts down before hiding the shared score text and disabling this script.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(AudioSource))]
public class pelsara_BombPhysics : MonoBehaviour
{
	/// <summary>
	/// Static, so every bomb adds to the same count of collisions with non-target objects; nothing
	/// here resets it.
	/// </summary>
	public static int numMissedTargets = 0;
	public GameObject particleEffect, inGameText;

	public float explosionForce, forceMultiplier = 2f, minYPosition = -20f;
	public SphereCollider mainCollider;
	public MeshRenderer mainRender;
	public Rigidbody mainRigidBody;
	public AudioSource mainAudio;
	public Transform mainTransform;
	public pelsara_BombPhysics thisScript;
	public GameObject mainGameObject;

	[System.NonSerialized]
	public Transform parentTransform;
	[Space]
	[Header("Camera Integration")]

	// Will hold the camera on the bomb for a short amount of time if it missed the target.
	[SerializeField]
	private float defaultCameraHoldTime = 0.3f;
	// Will hold the camera on the bomb for a bit longer time if it hit the target.
	[SerializeField]
	private float hitCameraHoldTime = 0.6f;
	// Holder for destroing the entire object.
	private float destroyInSeconds = -1f;

	/// <summary>
	/// World Y at the moment of firing; the target subtracts its own height from this to choose
	/// awards and the score multiplier.
	/// </summary>
	private float spawnHeight;
	/// <summary>
	/// alreadyDetonated makes Blow run once per flight; isPaused holds the pause state last applied
	/// to the rigidbody.
	/// </summary>
	private bool alreadyDetonated, ready, fired, isPaused;

	private Vector3 force, lastPos;
	private pelsara_BombDropTarget target;

	void Awake ()
	{
		Reset_Bomb();
	}

	public void Reset_Bomb()
	{
		fired = false;
		alreadyDetonated = false;
		isPaused = false;
		mainRigidBody.constraints = RigidbodyConstraints.None;

		mainAudio.volume = 0f;
		// Zero scale lets Update grow the bomb back in whenever ready is false.
		mainTransform.localScale = Vector3.zero; 
		mainRigidBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		// Kinematic with collisions off, so the bomb follows its parent without physics until
		// Fire.
		mainRigidBody.isKinematic = true;
		mainRigidBody.useGravity = false;
		mainRigidBody.velocity = Vector3.zero;
		mainRigidBody.angularVelocity = Vector3.zero;
		mainRigidBody.detectCollisions = false;

		mainCollider.enabled = false;
		mainRender.enabled = false;
	}

	public void Update ()
	{
		if (!ready)
		{
			// MoveTowards moves the whole vector by at most the step and lands exactly on the
			// target, so the equality test below does succeed; from zero to (1,1,1) is about 1.73
			// units, roughly 0.17 s of gameplay time.
			mainTransform.localScale = Vector3.MoveTowards(mainTransform.localScale, Vector3.one, pelsara_Main_Game.deltaTimeGamePlay * 10f);
			if (mainTransform.localScale == Vector3.one)
			{
				destroyInSeconds = -1f;
				ready = true;
			}
		}

		if (destroyInSeconds > 0f)
		{
			// Decrements and tests in one expression; the frame the countdown crosses zero ends
			// with the script disabled, so Update stops until the bomb is loaded again.
			if ((destroyInSeconds = destroyInSeconds - pelsara_Main_Game.deltaTimeGamePlay) <= 0f)
			{
				pelsara_BombDropModeController.instance.mainText.enabled = false;
				pelsara_BombDropModeController.instance.textScript.enabled = false;
				thisScript.enabled = false;
				return;
			}
		}

		//Must be checked since countdowns occur during game start and end.
		if (fired && destroyInSeconds < 0f)
		{
			// isPaused equals the active flag only when the stored state is stale, so the
			// rigidbody is switched only on a change; pausing freezes it mid-air.
			if (isPaused == pelsara_Main_Game.isGamePlayActiveAndNotPaused)
			{
				isPaused = !pelsara_Main_Game.isGamePlayActiveAndNotPaused;
				mainRigidBody.isKinematic = isPaused;
				mainRigidBody.constraints = isPaused
					? RigidbodyConstraints.FreezeAll
					: RigidbodyConstraints.None;
			}

			Vector3 dir = mainTransform.position - lastPos;

			// A zero displacement has no look rotation, so the facing is left unchanged on frames
			// where the bomb did not move.
			if (dir != Vector3.zero)
			{
				mainRigidBody.MoveRotation(Quaternion.LookRotation(dir.normalized));
			}
			lastPos = mainTransform.position;
			mainAudio.volume = Mathf.Lerp(mainAudio.volume, 1f, pelsara_Main_Game.deltaTimeGamePlay * 10f);
			// Catches bombs that never collide with anything.
			if (mainTransform.position.y < minYPosition)
			{
				Blow(false);
			}
		}
	}

	private void LateUpdate()
	{
		if (!fired)
		{
			// Runs after the parent has moved this frame, so the unfired bomb does not lag behind
			// it.
			mainTransform.position = parentTransform.position;
			mainTransform.rotation = parentTransform.rotation;
		}
	}

	public void Load_Bomb_On_Plane(Collider[] colliders, Transform newParent)
	{
		Reset_Bomb();

		byte i = 0;
		for (; i < colliders.Length; ++i)
			Physics.IgnoreCollision(colliders[i], mainCollider);

		mainCollider.enabled = true;
		mainRender.enabled = true;
		parentTransform = newParent;
		mainTransform.position = parentTransform.position;
		mainTransform.rotation = parentTransform.rotation;
		// Makes Update scale the bomb in and keeps Fire refusing until that is done.
		ready = false;
		thisScript.enabled = true;
	}

	public bool Fire(float magnitude)
	{
		if (!ready)
			return false;
		
		isPaused = false;

		fired = true;

		mainRigidBody.detectCollisions = true;
		mainTransform.parent = null;
		mainAudio.Play();

		//http://answers.unity3d.com/questions/1124921/rigidbody-velocity-vector-goes-in-the-opposite-dir.html
		float dot = Vector3.Dot(-mainTransform.up, Vector3.down);
		// Maps the cosine between the bomb's up and world up from [-1,1] to [0,1]: level gives 1,
		// on its side 0.5, upside down 0. With magnitude 10 and forceMultiplier 2, a level bomb
		// leaves at 20 along its forward.
		dot = (dot + 1f) / 2f;
		mainRigidBody.isKinematic = false;
		mainRigidBody.useGravity = true;
		force = mainTransform.forward * dot * magnitude * forceMultiplier;
		mainRigidBody.velocity = force;
		mainRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;

		lastPos = mainTransform.position;
		spawnHeight = mainTransform.position.y;
		mainCollider.enabled = true;

		return true;
	}

	void OnCollisionEnter (Collision collision)
	{
		// Anything without a target component counts as a miss.
		if ((target = collision.transform.GetComponent<pelsara_BombDropTarget>()) != null)
		{
			target.Hit_By_Player_Bomb(mainTransform.position, spawnHeight, explosionForce);
			GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 2);
			Blow(true);
		}
		else
		{
			numMissedTargets++;
			Blow(false);
		}
	}

	public void Blow(bool hitTarget = false)
	{
		if (alreadyDetonated)
			return;

		mainAudio.Stop();

		pelsara_Camera_Controller.instance.Stop_Following_Other_Object(mainGameObject);

		alreadyDetonated = true;
		pelsara_BombDropModeController.instance.particleScript.Play_Particles(mainTransform.position, Quaternion.identity);

		mainCollider.enabled = false;
		mainRender.enabled = false;
		mainRigidBody.isKinematic = true;
		mainRigidBody.useGravity = false;

		// Delay before the script disables itself; a hit holds longer, 0.6 s against 0.3 s by
		// default.
		destroyInSeconds = hitTarget ? hitCameraHoldTime : defaultCameraHoldTime;
	}

	public void Put_Back_In_Pool()
	{
		Reset_Bomb();
		thisScript.enabled = false;
	}

	public void Set_Visibility(bool isVisible)
	{
		mainRender.enabled = isVisible;
	}
}
