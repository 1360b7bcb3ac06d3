/*
 * Drives a transform toward a target transform without letting it sink into Default-layer
 * geometry. FixedUpdate gathers colliders near the current position and probes a target point,
 * clamped to at most maxPentrationDistance away, for overlap. It stores adjustedTargetPosition and
 * whether overlap occurred. On_Update_Tranform then applies that result: it snaps when
 * penetrating, and otherwise lerps. So it relies on FixedUpdate having run first. A list of
 * ignored colliders lets callers exclude their own parts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriVia
{
    //This script simulates the VR controllers transform, we can set
    //anywhere or however we want it.
	public class pelsara_VR_TransformTracker : MonoBehaviour
	{
		/// <summary>
		/// OverlapSphereNonAlloc fills at most this many colliders, and any further overlaps are
		/// not reported.
		/// </summary>
		public const int COLLISION_BUFFER_SIZE = 10;

		public float trackingSpeed = 100.0f;

		//Max penetration distancamet between the simulation and VR controller transform
		public float maxPentrationDistance = 0.2f;

		//Size of the spheresize used to detect overlapping
		public float broadPhaseRadius = 0.1f;
		public Collider mainCollider;
		public Transform mainTransform;

		public pelsara_VR_TransformTracker thisScript;

		[System.NonSerialized] public bool isPenetrating = false;
		public Transform targetTransform;

		protected int layerDefault;

		protected List<Collider> collidersToIgnore = new List<Collider>();

		[System.NonSerialized] public float penetrationDepth;
		[System.NonSerialized] public Vector3 depenetrationVector;

		protected float maxPentrationDistanceSqrd;

		protected Collider[] collisionBuffer;

		protected Collider other;
		protected Vector3 adjustedTargetPosition;

		private void Start()
		{
			collisionBuffer = new Collider[COLLISION_BUFFER_SIZE];
			layerDefault = pelsara_Layers.layerMask_Default.value;
			// Squared so that FixedUpdate can compare against sqrMagnitude without a square root.
			maxPentrationDistanceSqrd = maxPentrationDistance * maxPentrationDistance;
		}

		public virtual void FixedUpdate()
		{
			//Get nearby colliders overlapping with our sphere
			int currentNumColliders = Physics.OverlapSphereNonAlloc(mainTransform.position, broadPhaseRadius, collisionBuffer, layerDefault, QueryTriggerInteraction.Ignore);
			int i;

			isPenetrating = false;
			penetrationDepth = 0;

			Vector3 targetPosition, displacement = targetPosition = targetTransform.position - mainTransform.position;

			//If we are too far away, clamp the distance
			if (displacement.sqrMagnitude > maxPentrationDistanceSqrd)
			{
				targetPosition = mainTransform.position + (displacement.normalized * maxPentrationDistance);
			}
			else
			{
				targetPosition = targetTransform.position;
			}


			for (i = 0; i < currentNumColliders; i++)
			{
				other = collisionBuffer[i];

				// Skips its own collider and any ignored colliders, so only outside geometry
				// counts.
				if (other == mainCollider)
					continue;

				if (IsIgnoredCollider(other))
					continue;

				float depth;
				Vector3 direction;
				isPenetrating = Physics.ComputePenetration(
					mainCollider,
					targetPosition,
					targetTransform.rotation,

					other,
					other.gameObject.transform.position,
					other.gameObject.transform.rotation,

					out direction,
					out depth
				);

				// The first penetrating collider ends the search. The pushed-out position is
				// stored, and the depth is recorded relative to the real target position.
				if (isPenetrating && depth >= penetrationDepth)
				{
					adjustedTargetPosition = targetPosition + (direction * depth);
					depenetrationVector = adjustedTargetPosition - targetTransform.position;
					penetrationDepth = depenetrationVector.magnitude;
					break;
				}
			}

			// With no overlap found, the tracker heads for the unclamped target itself.
			if (!isPenetrating)
			{
				adjustedTargetPosition = targetTransform.position;
			}
		}

		public void IgnoreCollider(Collider col)
		{
			// Duplicates are kept, and Remove drops one entry per call, so each ignore needs its
			// own matching stop.
			collidersToIgnore.Add(col);
		}

		public void IgnoreColliderList(pelsara_Collider_List col)
		{
			for (int i = 0; i < col.collidersOnThisObject.Length; i++)
			{
				collidersToIgnore.Add(col.collidersOnThisObject[i]);
			}
		}


		public void StopIgnoringCollider(Collider col)
		{
			collidersToIgnore.Remove(col);
		}

		public void StopIgnoringColliderList(pelsara_Collider_List col)
		{
			for (int i = 0; i < col.collidersOnThisObject.Length; i++)
			{
				collidersToIgnore.Remove(col.collidersOnThisObject[i]);
			}
		}

		public void On_Update_Tranform()
		{
			if (isPenetrating)
			{
				mainTransform.position = adjustedTargetPosition;
			}
			else
			{
				// Vector3.Lerp and Quaternion.Lerp clamp t at 1. For example, 100 × 0.011 s = 1.1
				// makes this an instant snap.
				float amount = trackingSpeed * pelsara_Time.deltaTimeRealTime;
				mainTransform.position = Vector3.Lerp(mainTransform.position, adjustedTargetPosition, amount);
				mainTransform.rotation = Quaternion.Lerp(mainTransform.rotation, targetTransform.rotation, amount);
			}

		}

		public bool IsIgnoredCollider(Collider col)
		{
			for (int i = 0; i < collidersToIgnore.Count; i++)
			{
				if (col == collidersToIgnore[i])
					return true;
			}

			return false;
		}

		public void Should_Check_For_Collisions(bool isCheckingForCollisions)
		{
			// Clears the penetration state so that the next On_Update_Tranform heads straight for
			// the target.
			isPenetrating = false;
			adjustedTargetPosition = targetTransform.position;
			thisScript.enabled = isCheckingForCollisions;
		}
	}
}
