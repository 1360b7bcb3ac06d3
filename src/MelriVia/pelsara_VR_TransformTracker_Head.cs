using UnityEngine;

namespace MelriVia
{
	//This class is used to have even closer positioning of a transform, to prevent seeing any clipping of the actual transform through the walls.
	//Could be used on hands or the gun in vr - though you usually would like to see/feel it intersect at least a little if it is pressed against a wall (discussion?), so the gun and hands
	//are not using this script.



	public class pelsara_VR_TransformTracker_Head : pelsara_VR_TransformTracker
	{
		//We need to force the eye position into a location it can drive toward
		//This is the normal for penetration

		public override void FixedUpdate()
		{
			//Get nearby colliders overlapping with our sphere
			int currentNumColliders = Physics.OverlapSphereNonAlloc(mainTransform.position, broadPhaseRadius, collisionBuffer, layerDefault, QueryTriggerInteraction.Ignore);
			int i;

			isPenetrating = false;
			penetrationDepth = 0;

			for (i = 0; i < currentNumColliders; i++)
			{
				other = collisionBuffer[i];

				if (other == mainCollider)
					continue;

				if (IsIgnoredCollider(other))
					continue;

				float depth;
				Vector3 direction;
				isPenetrating = Physics.ComputePenetration(
					mainCollider,
					targetTransform.position,
					targetTransform.rotation,

					other,
					other.gameObject.transform.position,
					other.gameObject.transform.rotation,

					out direction,
					out depth
				);

				if (isPenetrating && depth >= penetrationDepth)
				{
					depenetrationVector = direction;
					penetrationDepth = depth;
					adjustedTargetPosition = targetTransform.position + (depenetrationVector * penetrationDepth);
					break;
				}
			}

			if (!isPenetrating)
			{
				adjustedTargetPosition = targetTransform.position;
			}
		}
	}
}
