/*
 * Keeps the pieces of a broken-apart target hidden at their starting local poses, then reveals
 * them with an explosion impulse when Show_Shattered_Target is called. After a countdown in
 * Update, it puts them back. The array counts and starting poses are static and are captured by
 * the first instance to wake, so all instances read their own arrays using those shared values.
 */
using UnityEngine;

public class pelsara_BombDropShatteredTarget : MonoBehaviour
{
	public pelsara_BombDropShatteredTarget thisScript;
	public static int numRbs, numT, numRenderers, numColliders;
	public static Vector3[] positions;
	public static Quaternion[] rotations;
	public Rigidbody[] rigidBodies;
	public Transform[] transforms;
	public Renderer[] renderers;
	public Collider[] colliders;
	public float timeToShow;

	void Awake()
	{
		// Only the first Awake captures, so later instances must list their parts in the same
		// order and with at least as many entries. An empty rigidBodies array leaves numRbs at
		// zero, so the next instance captures again.
		if (numRbs == 0)
		{
			numRbs = rigidBodies.Length;
			numT = transforms.Length;
			numRenderers = renderers.Length;
			numColliders = colliders.Length;
			positions = new Vector3[numT];
			rotations = new Quaternion[numT];

			for (int i = 0; i < numT; i++)
			{
				positions [i] = transforms [i].localPosition;
				rotations [i] = transforms [i].localRotation;
			}
		}
	}

    void Update()
    {
		// Subtracts the frame time and tests the result in one step. For example, 0.02 left with a
		// 0.03 frame gives -0.01, so the pieces reset and Update stops running.
		if ((timeToShow = timeToShow - Time.deltaTime) <= 0)
		{
			Reset_Target ();
			thisScript.enabled = false;
		}
    }
    public void Reset_Target()
    {
		int i = 0;
		//dissable rigidbodies, reset velocities...
		for (; i < numRbs; ++i)
        {
			// Turns off physics and clears motion before the poses are restored, so a later reveal
			// starts only from the new impulse.
			rigidBodies [i].isKinematic = true;
			rigidBodies [i].velocity = Vector3.zero;
			rigidBodies [i].angularVelocity = Vector3.zero;
		}
		//transform positions back to start...
		for (i = 0; i < numT; ++i)
		{
			transforms [i].localPosition = positions [i];
			transforms [i].localRotation = rotations [i];
		}
		//hide individual parts...
		for (i = 0; i < numRenderers; ++i)
			renderers [i].enabled = false;
		//disable colliders
		for (i = 0; i < numColliders; ++i)
			colliders [i].enabled = false;
	}

	public void Show_Shattered_Target(float force, Vector3 pointOfImpact, float duration)
	{
		int i = 0;
		//enable all rigibodies and apply the force of the explosion...
		for (; i < numRbs; ++i)
		{
			rigidBodies [i].isKinematic = false;
			// Applies the impulse with radius 1 and an upward modifier of 0.15, so parts more than
			// one unit from pointOfImpact get no push.
			rigidBodies [i].AddExplosionForce (force, pointOfImpact, 1, .15f, ForceMode.Impulse);
		}
		//show all individual parts...
		for (i = 0; i < numRenderers; ++i)
			renderers [i].enabled = true;
		//enable colliders
		for (i = 0; i < numColliders; ++i)
			colliders [i].enabled = true;

		// Restarts the countdown and enables this component so Update can run it down to
		// Reset_Target.
		timeToShow = duration;
		thisScript.enabled = true;
	}
}
