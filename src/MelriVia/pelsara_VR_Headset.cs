using UnityEngine;

namespace MelriVia
{
	public class pelsara_VR_Headset : MonoBehaviour
	{
		public static pelsara_VR_Headset instance;
		public GameObject cameraTrackerObject;

		private float maxDistanceSqr = 0.15f;

		// Use this for initialization
		void Awake()
		{
			instance = this;
			if (cameraTrackerObject == null)
			{
				Debug.Log("PELSARA Camera tracker on main player is null. Disabling pelsara_VR_Headset script.");
				enabled = false;
			}
		}

		// Update is called once per frame
		void Update()
		{
			float xDif = (transform.position.x - cameraTrackerObject.transform.position.x);
			float zDif = (transform.position.z - cameraTrackerObject.transform.position.z);
			pelsara_Variables.vrHeadsetOutOfRange = ((xDif * xDif) + (zDif * zDif)) > maxDistanceSqr;
		}

		public float Distance_Squared_To_VR_Headset(Vector3 location)
		{
			return (location - cameraTrackerObject.transform.position).sqrMagnitude;
		}

		public bool Is_Headset_Viewing_Optics(Vector3 location, Vector3 viewDirection, float enterDistanceSqr, float exitDistanceSqr)
		{
			//Get Dot Product of vectors (aligning when near 1 or -1)
			float dotProduct = Vector3.Dot(viewDirection, cameraTrackerObject.transform.forward);

			//Get directional relationship ofr optics location to headset location (closeness is more important to exit)
			float distance = (location - cameraTrackerObject.transform.position).sqrMagnitude;

			//Should viewing enter here?
			if ((dotProduct >= 0.8f && distance < enterDistanceSqr) ||
				(dotProduct <= -0.8f && distance < exitDistanceSqr))
			{
				return true;
			}

			return false;
		}
	}
}
