using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MelriVia
{
	public class pelsara_VR_Laser_Pointer : MonoBehaviour
	{
		public LineRenderer laser;
		public Transform mainTransform;
		public float maxDistance = 50.0f;
		public bool isWeapon = true;

		public pelsara_VR_Laser_Pointer thisScript;
		public static bool needToShowVrLaserPointer;
		public static bool isLaserPointerActive;

		//Used to allow user to select buttons on a menu without forcing the menu into VR
		//Sometimes it is beneficial to have menus in VR - but not often enough to pass off for
		//user optional selection.

		//This script also handles laser pointer selection for animations in VR - so that
		//the laser pointer can seamlessly position cutscene animations while in VR (it works)
		//in non-vr too.
		public LayerMask layer_UI;//Standard 2D graphics physics raycast for rendering
		public static bool laserPointerSelecting = false;
		private static bool vrLaserPointerIsVisible;

		private bool isLaserEnabled; //is the local laser enbled?
		private bool receivedShowLaserMessage;
		private static bool resetOccured = false;
		private bool abc;

		private RaycastHit hit;
		public UnityEvent Set_Selected_Object;
		public static GameObject selectedGameObject;

		private pelsara_LaserPointer_Target targetScript;

		void Awake()
		{
			if (mainTransform == null)
			{
				Debug.Log("Error: Laser Pointer main transform not set on " + gameObject.name);
				mainTransform = transform;
			}

			isLaserEnabled = laser.enabled;
		}

		void Update()
		{
			float len = maxDistance;
			//Don't need to do any raycasting if the pointer is turned off
			if (isWeapon)
			{
				if (isLaserEnabled == vrLaserPointerIsVisible)
				{
					isLaserEnabled = !vrLaserPointerIsVisible;
					laser.enabled = isLaserEnabled;
				}
			}
			else
			{
				if (isLaserEnabled != vrLaserPointerIsVisible)
				{
					isLaserEnabled = vrLaserPointerIsVisible;
					laser.enabled = isLaserEnabled;
				}

				if (vrLaserPointerIsVisible && Physics.Raycast(mainTransform.position, mainTransform.forward, out hit, maxDistance, layer_UI))
				{
					len = hit.distance;

					if ((targetScript = hit.transform.GetComponent<pelsara_LaserPointer_Target>()) != null)
					{
						targetScript.Receive_Laser_Pointer_Selection();
					}

					if (laserPointerSelecting)
					{
						if (hit.transform.gameObject.GetComponentInChildren<pelsara_Laser_Pointer_Movement>() != null)
						{
							hit.transform.gameObject.GetComponentInChildren<pelsara_Laser_Pointer_Movement>().Set_VR_Position_Of_Laser_Pointer(hit.collider.transform.InverseTransformPoint(hit.point).x, hit.collider.transform.InverseTransformPoint(hit.point).y);
						}
					}

					if (Set_Selected_Object != null)
					{
						selectedGameObject = hit.collider.gameObject;

						Set_Selected_Object.Invoke();
					}
				}
			}

			if (isLaserEnabled)
			{
				laser.SetPosition(0, mainTransform.position);
				laser.SetPosition(1, mainTransform.position + (mainTransform.forward * len));
			}

			resetOccured = false;
		}

		void LateUpdate()
		{

			vrLaserPointerIsVisible = needToShowVrLaserPointer || resetOccured;
			resetOccured = resetOccured || needToShowVrLaserPointer;
			needToShowVrLaserPointer = false;
			isLaserPointerActive = vrLaserPointerIsVisible;
		}

		public void Enable_Laser()
		{
			thisScript.enabled = true;
			isLaserEnabled = laser.enabled;
		}

		public void Disable_Laser()
		{
			thisScript.enabled = false;
			laser.enabled = false;
			isLaserEnabled = false;
		}
	}
}
