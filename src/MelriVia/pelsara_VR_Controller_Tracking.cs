using UnityEngine;

namespace MelriVia
{
	//This script is responsible for keeping the "Gun" of the player
	//Transform where it needs to be. It handles all of the different modes of VR - however
	//it does not handle the point and shoot or PlayStation Move interactions - those run
	//out of the spawnpointVR

	//We use the gun transform of the player to change hte position of the model, but really
	//the location/transform of the weapon is dictated by the gunSpawnLocation object on the player
	//prefabs - thus ensuring that bullets shoot from their intended source consistently.

	public class pelsara_VR_Controller_Tracking : MonoBehaviour
	{
		public static pelsara_VR_Controller_Tracking instance;

		public Update_Controller_Info updateCallback;
		public Controller_Reset_Occured resetNotificationCallback;

		public delegate void Update_Controller_Info(byte state, byte PrimaryTransformType, byte SecondaryTransformType, byte trackedDeviceCount);
		public delegate void Controller_Reset_Occured();

		public static VR_Hand_Type primaryVrHand = VR_Hand_Type.Right;

		protected VR_Controller_Transform controllerRightHand;
		protected VR_Controller_Transform controllerLeftHand;

		[System.NonSerialized] public Transform gunTransformPrimary;
		[System.NonSerialized] public Transform gunTransformPrimary2ndHand;

		[System.NonSerialized] public Transform gunTransformSecondary;

		[System.NonSerialized] public Transform meleeTransform;

		[System.NonSerialized] public byte lastNumberOfTrackedDevices;

		protected Controller_Type primaryType;
		protected Controller_Type secondaryType;

		protected static byte controllerStates = 0;
		protected static sbyte slot = -1;

		public void Set_Second_Hand_Position(Transform newTransform)
		{
			gunTransformPrimary2ndHand = newTransform;
		}

		public enum Controller_Type
		{
			None = 0,
			Aim = 1,
			MoveP = 1 << 1,
			MoveS = 1 << 2,
			DS4 = 1 << 3,
			OpenVrRightHand = 1 << 4,
			OpenVrLeftHand = 1 << 5
		}

		public enum VR_Hand_Type
		{
			Right = 0,
			Left = 1
		}

		[System.Serializable]
		public class VR_Controller_Transform
		{
			[System.NonSerialized] public bool currentVisibility = true;

			public Transform deviceTransform;
			public Transform attachmentTransform;

			//Attachment for melee orientation
			public Transform attachmentTransformMelee;

			//Attachment for two handed mode (primarily used in openVR)
			public Transform attachmentTransform2ndHand;

			public GameObject[] visibleObjects;

			public Controller_Type controllerType;

			public void Set_Controller_Visibility(bool isVisible)
			{
				if (currentVisibility != isVisible)
				{
					if (visibleObjects != null)
					{
						for (int i = 0; i < visibleObjects.Length; i++)
						{
							if (visibleObjects[i] != null)
								visibleObjects[i].SetActive(isVisible);
						}
					}
				}

				currentVisibility = isVisible;
			}
		}

		protected virtual void Awake()
		{
			instance = this;

			//Set default weapon transforms to this (Player Gun transform)
			//That way if we fail to set any then we don't get a null exception when
			//codes runs querrys.
			gunTransformPrimary = gunTransformSecondary = meleeTransform = this.transform;
		}

		protected virtual void Start()
		{

		}

		protected virtual void Update()
		{
			if (updateCallback != null)
			{
				updateCallback(controllerStates, (byte)primaryType, (byte)secondaryType, lastNumberOfTrackedDevices);
			}
		}

		public void Set_Controller_Active(Controller_Type controller)
		{
			controllerStates |= (byte)controller;
		}

		public void Set_Controller_InActive(Controller_Type controller)
		{
			controllerStates &= (byte)~(byte)controller;
		}

		public virtual void Set_Callback(Update_Controller_Info cb, sbyte slotToMonitor)
		{
			updateCallback = cb;
			slot = slotToMonitor;
		}

		public virtual void Remove_Callback(Update_Controller_Info cb)
		{
			if (cb == updateCallback)
				updateCallback = null;
		}

		public void Set_Reset_Callback(Controller_Reset_Occured cb)
		{
			resetNotificationCallback = cb;
		}

		public virtual void Set_Slot(sbyte slotToMonitor)
		{
			slot = slotToMonitor;
		}

		public virtual void Prepare_For_First_Use()
		{

		}

		public virtual void Set_Transforms(pelsara_VR_Set_Controller_Transforms controllerInfo)
		{

		}

		public virtual void Ignore_Transforms(pelsara_VR_Set_Controller_Transforms controllerInfo)
		{

		}

		public virtual void Update_Transforms(VR_Controller_Transform controllerInfo)
		{

		}
	}
}
