/*
 * Drives the player's active camera: it keeps a list of camera objects tagged as airplane (0) or
 * player (1) type, switches between them, and each frame aims or positions the active one. Update
 * only reads input and turns it into flags and shared settings: trigger snap turns, camera-cycle
 * buttons and distance D-pad. LateUpdate does the camera switch and all aiming, and sends
 * rotations through UpdateRotation, where VR blinder scaling and snap turns are handled.
 * Set_Camera, Cycle_Camera and Set_Starting_Camera only queue a switch in newCamera and
 * needToChangeCamera, so it takes effect on the next LateUpdate. Outside VR, when the secondary
 * target in additionalFollow is released, a coroutine eases the view back over the length of an
 * animation curve.
 */
using UnityEngine;
using System.Collections;
using MelriVia;

public class pelsara_Camera_Controller : MonoBehaviour
{

	/// <summary>
	/// Single live controller, set in Awake and cleared in OnDestroy; the static GetCurrentCamera
	/// reads through it.
	/// </summary>
	public static  pelsara_Camera_Controller instance;
	/// <summary>
	/// True while the active camera's type is CAMERA_TYPE_AIRPLANE; refreshed on every switch and
	/// in Initialize_Cameras.
	/// </summary>
	public static bool isPlaneCamera;

	public static Transform currentCameraTransform;

	/// <summary>
	/// Index into cameraList of the active camera; changed only by Initialize_Cameras and by the
	/// deferred switch in LateUpdate.
	/// </summary>
	public byte currentCamera
	{
		get; private set;
	}

	[Header("VR Settings")]
	[SerializeField]
	private float blinderRotationAmount = 15; //how fast should you be turning before the blinders appear.

	[SerializeField]
	private float playerViewRotateRange = 20f; //when in vr mode, the character should only rotate a certain amount behind the camera until it catches up this is the angle 
											   //range you can turn without the character also turning towards you. 
	[SerializeField]
	private float airplaneViewRotateRange = 600f; //when in vr mode, the character should only rotate a certain amount behind the camera until it catches up this is the angle 
											   //range you can turn without the character also turning towards you. 

	[SerializeField]
	private float playerViewManualTurnRotateRange = 90; //when in vr mode and you click snap turn left, how far should you rotate.

	/// <summary>
	/// Caps how far a VR player-view rotation may move per second before the extra lerp: 240 * 5 is
	/// 1200 degrees, so a 0.02 s frame allows at most 24 degrees.
	/// </summary>
	private float rotationMaxDegreesPerSec = 240 * 5;  //maximum number of degrees per second

	private float lerpingRotationFactor = 4f;
	[System.NonSerialized]
	public Vector3 lastFollowObject = Vector3.zero;
	private bool snapCameraToDesiredRotation = true;

	/// <summary>
	/// Camera index that UpdateRotation last took its baseline rotations from; -2 matches no byte
	/// index, so the first call, and the first call after VR_Status_Changed, always re-baseline.
	/// </summary>
	private int lastCmr = -2;

	/// <summary>
	/// Distance from hoodPos to the airplane camera's original local position, set in
	/// Update_Plane_Camera; a camDistanceFixed of 1 moves the fixed cam this whole way.
	/// </summary>
	private float fixedCamTravelDistance = 1;

	private Vector3 lastPos = Vector3.zero;
	/// <summary>
	/// Rotation most recently applied by UpdateRotation; turn speed for the blinder is measured
	/// from it.
	/// </summary>
	private Quaternion lastRot = Quaternion.identity;

	private Vector3 fixedCamLocalPosition = Vector3.zero;

	/// <summary>
	/// CAMERA STATIC VARIABLES
	/// </summary>
	public const byte CAMERA_TYPE_PLAYER  = 1;
	public const byte CAMERA_TYPE_AIRPLANE= 0;
	public static class Camera_Type { public const byte Cockpit = CAMERA_TYPE_PLAYER; } // the pilot's own (first person) view

	public delegate void CB_Camera_Changed();
	public static CB_Camera_Changed event_Camera_Changed;


	[Space]
	[Header("Other Settings")]
	public byte startingCamera = 1;

	public GameObject[] cameraList;
	public byte[] cameraType;//this array contains all the cameras for the given spawned prefab. Certain modes require certain cameras, such as AIRPLANE mode requiring an airplane camera.

	public GameObject followObject;
	[System.NonSerialized]
	public GameObject additionalFollow;
	[System.NonSerialized]
	public GameObject defaultFollowObject;

	[System.NonSerialized]
	public byte currentCameraType;

	[System.NonSerialized]
	public float timeInFirstPersonCamera = 0;

	/// <summary>
	/// needToChangeCamera and newCamera hold a pending switch that LateUpdate consumes; numCameras
	/// is cameraList's length, captured in Initialize_Cameras.
	/// </summary>
	bool   needToChangeCamera;
	byte   newCamera,
		   numCameras;

	[SerializeField]
	private AnimationCurve additionalFollowNullLerp;//when you stop following an object, lerp back to forward direction.
	/// <summary>
	/// Raised on every non-VR frame while additionalFollow is held. When the follow clears, Update
	/// turns it into lerpingFromAdditionalFollow and starts a return coroutine, and while either
	/// flag is set LateUpdate's normal chase and look-at logic stands aside.
	/// </summary>
	private bool needToLerpFromAdditionalFollow;
	private bool lerpingFromAdditionalFollow;


	/// <summary>
	/// Set by Update while a trigger is held; reset when UpdateRotation's snap-turn branch uses
	/// them.
	/// </summary>
	private bool rotateCameraRight, rotateCameraLeft;
	/// <summary>
	/// Signed time the trigger has been held, positive for right and negative for left. A snap turn
	/// sets it to ±0.0001, so with snapCam on the next turn fires only once it passes ±0.75 s;
	/// releasing the trigger resets it to 0, so the next press turns at once.
	/// </summary>
	private float rotateCameraTimer = 0;

	private bool coRoutinePlaneRunning;
	private bool coRoutinePlayerRunning;

	/// <summary>
	/// Length of additionalFollowNullLerp (the time of its last key) and its reciprocal; the
	/// coroutine timers are scaled to 0..1 with them.
	/// </summary>
	float duration, invDuration;

	GameManager sceneManager;

	/// <summary>
	/// Local pose of the airplane camera, captured when a plane is set up; fixedCamDirection is the
	/// unit vector from hoodPos toward that original position.
	/// </summary>
	Vector3     parentOriginalPos, fixedCamDirection;
	Quaternion	parentOriginalRot;

	/// <summary>
	/// Rotation the airplane chase cam ended with last frame; VR chase turns start from it, and it
	/// is kept unchanged when VR chase rotation is off.
	/// </summary>
	Quaternion lastCameraRotation;

	Coroutine corotPlane;
	Coroutine corotPlayer;

	Camera localCameraVar;

	/// <summary>
	/// Equals 1 / blinderRotationAmount, so the blinder scale reaches 0 when turning at
	/// blinderRotationAmount degrees per second.
	/// </summary>
	float invSnapRotationThreshold;

	/// <summary>
	/// Distance from the plane to its camera, measured in Update_Plane_Camera; the chase cam keeps
	/// this horizontal radius around followObject.
	/// </summary>
	float planeCameraDistance;
	/// <summary>
	/// Makes UpdateRotation apply the requested rotation directly once after a switch, even in VR
	/// player view, where it would otherwise only perform manual snap turns.
	/// </summary>
	private bool cameraChangedOccured = false;

	public Vector3 hoodPos;

	private Transform myCam; //local low memory allocation

	/// <summary>
	/// The curve length is read here, so additionalFollowNullLerp needs at least one key and
	/// blinderRotationAmount must be nonzero for the reciprocals to be finite.
	/// </summary>
	private void Awake()
	{
		instance = this;
		duration     = additionalFollowNullLerp.keys[additionalFollowNullLerp.keys.Length - 1].time;
		invDuration  = 1 / duration;
		invSnapRotationThreshold = 1f / blinderRotationAmount;

		//all changes to fixed cam distance options need to update the distance of the cameras
		PELSARA_UI_Window_Options.event_fixedCamDistanceChanged += Update_Fixed_Cam_Variables;
	}

	/// <summary>
	/// Order matters here: sceneManager must be assigned before Initialize_Cameras calls
	/// Camera_Changed, and Set_Starting_Camera then queues the first switch for LateUpdate. Each
	/// handler is removed before it is added, so it is never registered twice.
	/// </summary>
	void Start()
	{
		Animator anim = new Animator();
		sceneManager = GameManager.instance;
		defaultFollowObject = pelsara_Spawn_Point.instance.gameObject;
		pelsara_UI.instance.Set_Main_Audio_Listener_Status(false);

		Initialize_Cameras ();
		Set_Starting_Camera ();

		if (pelsara_Main_Game.instance != null)
        {
			pelsara_Main_Game.instance.cb_OptionsChanged   -=  Options_Changed;
			pelsara_Main_Game.instance.cb_OptionsChanged   +=  Options_Changed;
		}

		MelriVia.pelsara_Manager_VR.instance.cb_VR_Status_Changed -= VR_Status_Changed;
		MelriVia.pelsara_Manager_VR.instance.cb_VR_Status_Changed += VR_Status_Changed;
		timeInFirstPersonCamera = 0;
	}

	void Update()
	{
		//do not turn camera unless move stick is at top speed. OR autoturn is happening.
		if (pelsara_GlobalVariables.controllerTriggerRight && !pelsara_GlobalVariables.autoTurn 
			&& !PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf 
			&& !PELSARA_UI_InGame_Menu.instance.windowPaused) {

			// With snapCam off, every held frame requests a turn. With it on, a turn fires only on
			// the first press (timer 0) or after 0.75 s of holding; a timer of 0.0001 after a turn
			// stays blocked until it reaches 0.75.
			rotateCameraRight  	= !pelsara_GlobalVariables.snapCam || rotateCameraTimer == 0 || rotateCameraTimer >= 0.75f;
			rotateCameraTimer  += pelsara_Main_Game.deltaTimeGamePlay; 
		}
		else if (pelsara_GlobalVariables.controllerTriggerLeft && !pelsara_GlobalVariables.autoTurn 
				 && !PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf 
				 && !PELSARA_UI_InGame_Menu.instance.windowPaused) {

			rotateCameraLeft  		= !pelsara_GlobalVariables.snapCam || rotateCameraTimer == 0 || rotateCameraTimer <= -0.75f;
			rotateCameraTimer  		-= pelsara_Main_Game.deltaTimeGamePlay; 
		}
		else{
			rotateCameraTimer = 0;
		}

		if (!pelsara_UI.inMenu) {
			switch (MelriVia.pelsara_Manager_VR.currentVrDeviceType) {
				case MelriVia.pelsara_Manager_VR.VRDeviceType.HTC:
					// HTC counts a tap and the other devices a press; either way only the shared B
					// flag is raised, and it is consumed below.
					if (MelriVia.pelsara_Manager_VR.instance.controllerPrimary.primaryButton.wasButtonTapped) {
						pelsara_GlobalVariables.controllerButtonBPressed = true;
					}
					break;
				case MelriVia.pelsara_Manager_VR.VRDeviceType.OculusRift:
				case pelsara_Manager_VR.VRDeviceType.Quest:
				case MelriVia.pelsara_Manager_VR.VRDeviceType.Index:
					if (MelriVia.pelsara_Manager_VR.instance.controllerPrimary.primaryButton.wasButtonPressed) {
						pelsara_GlobalVariables.controllerButtonBPressed = true;
					}
					break;
				default:
					break;
			}

			// B or a released Space key cycles to the next usable camera; the B flag is cleared
			// only when it is consumed.
			if ((pelsara_GlobalVariables.controllerButtonBPressed || Input.GetKeyUp(KeyCode.Space)) 
				) {
				if (!pelsara_UI.inMenu) {
					pelsara_GlobalVariables.controllerButtonBPressed = false;
					Cycle_Camera ();
				}
			}

			if(pelsara_GlobalVariables.controllerButtonYPressed	
				&& instance.additionalFollow != null //y button for vr sets the follow to null. Normally a self destruct event like when the bomb gets dropped and goes BOOM on it's own.
				&& pelsara_GlobalVariables.gameMode == pelsara_GlobalVariables.RCAC_GameMode.gameModeBombDrop)
			{
				pelsara_GlobalVariables.controllerButtonYPressed = false;
				additionalFollow = null;
			}
		}


		// Outside VR this hands over across frames: the need flag is raised while additionalFollow
		// is set, and on the first frame it is null again the return coroutine for the current
		// camera type starts, type 0 being airplane.
		if (!pelsara_Variables.vrMode) {
			if (additionalFollow != null) {
				needToLerpFromAdditionalFollow = true;
			} else if (needToLerpFromAdditionalFollow) {
				needToLerpFromAdditionalFollow = false;
				lerpingFromAdditionalFollow = true;
				if (currentCameraType == 0) {
					corotPlane = StartCoroutine (ReturnToNormalCamPositionPlaneView_Coroutine ());
				} else {
					corotPlayer = StartCoroutine (ReturnToNormalCamPositionPlayerView_Coroutine ());
				}
			}
		}




		// Left and right step the active distance setting by 0.1 and clamp it to 0..1; for
		// example, 0.05 - 0.1 gives -0.05, which is stored as 0. The fixed chase distance also
		// recomputes the fixed-cam position, and both paths flag the settings for saving.
		if (pelsara_GlobalVariables.controllerDPadLeftPressed || Input.GetKeyDown (KeyCode.LeftArrow)) {
			if (!pelsara_UI.inMenu && !pelsara_PlaneSelectionUI.showingPlaneSelect) {
				if (pelsara_GlobalVariables.fixedChaseCam && pelsara_GlobalVariables.camDistanceFixed > 0) {
					pelsara_GlobalVariables.camDistanceFixed -= 0.1f;
					pelsara_GlobalVariables.camDistanceFixed = pelsara_GlobalVariables.camDistanceFixed < 0 ? 0 : pelsara_GlobalVariables.camDistanceFixed;
					Update_Fixed_Cam_Variables ();
					pelsara_Saved_Settings.instance.Need_To_Save_Settings ();
				} else if (!pelsara_GlobalVariables.fixedChaseCam && pelsara_GlobalVariables.camDistance > 0) {
					pelsara_GlobalVariables.camDistance -= 0.1f;
					pelsara_GlobalVariables.camDistance = pelsara_GlobalVariables.camDistance < 0 ? 0 : pelsara_GlobalVariables.camDistance;
					pelsara_Saved_Settings.instance.Need_To_Save_Settings ();
				}
			}
		} else if (pelsara_GlobalVariables.controllerDPadRightPressed || Input.GetKeyDown (KeyCode.RightArrow)) {
			if (!pelsara_UI.inMenu && !pelsara_PlaneSelectionUI.showingPlaneSelect) {
				if (pelsara_GlobalVariables.fixedChaseCam && pelsara_GlobalVariables.camDistanceFixed < 1) {
					pelsara_GlobalVariables.camDistanceFixed += 0.1f;
					pelsara_GlobalVariables.camDistanceFixed = pelsara_GlobalVariables.camDistanceFixed > 1 ? 1 : pelsara_GlobalVariables.camDistanceFixed;
					Update_Fixed_Cam_Variables ();
					pelsara_Saved_Settings.instance.Need_To_Save_Settings ();

				} else if (!pelsara_GlobalVariables.fixedChaseCam && pelsara_GlobalVariables.camDistance < 1) {
					pelsara_GlobalVariables.camDistance += 0.1f;
					pelsara_GlobalVariables.camDistance = pelsara_GlobalVariables.camDistance > 1 ? 1 : pelsara_GlobalVariables.camDistance;
					pelsara_Saved_Settings.instance.Need_To_Save_Settings ();
				}
			}
		}
	}

	void LateUpdate()
	{
		bool camIndexChange = false;
		// If the current index is out of range or its object was destroyed, all cameras are hidden
		// and the first non-null slot becomes the pending switch; if none is left, nothing happens
		// this frame.
		if (currentCamera >= cameraList.Length || cameraList[currentCamera] == null)
		{
			if (cameraList.Length < 1) {
				return;
			}
			for (byte i = 0; i < cameraList.Length; i++) {
				if (cameraList [i] != null) {
					cameraList [i].SetActive (false);
				}
			}

			bool foundCamera = false;
			for (byte i = 0; i < cameraList.Length; i++) {
				if (cameraList [i] != null) {
					foundCamera = true;
					needToChangeCamera = true;
					newCamera = i;
					break;
				}
			}

			if (!foundCamera) {
				return;
			}
		}

		// The switch hides the old camera and shows the new one, then publishes it to the UI, VR
		// hands, scene manager and global camera references. It stops any return coroutine tied to
		// the old camera, notifies listeners, and snaps the new view so it starts aimed correctly.
		if (needToChangeCamera){

			needToChangeCamera = false;

			cameraChangedOccured = true;

			lerpingFromAdditionalFollow = false;
			needToLerpFromAdditionalFollow = false;
			camIndexChange = true;

			if (cameraList[currentCamera] != null) { 
				cameraList[currentCamera].SetActive(false);
			}

			cameraList[newCamera].SetActive(true);
			localCameraVar = cameraList [newCamera].GetComponentInChildren<Camera>();
			pelsara_UI.instance.Set_Main_Player_Camera(cameraList[newCamera].transform);

			currentCamera = newCamera;
			currentCameraType = cameraType[currentCamera];
			currentCameraTransform = cameraList[currentCamera].transform;

			pelsara_VR_Hand.Set_All_Hands_Parent(currentCameraTransform);
		
		    sceneManager.Camera_Changed();
			pelsara_Variables.mainPlayerCameraTransform = localCameraVar.transform;
			pelsara_Variables.mainPlayerCamera = localCameraVar;
	

			if (coRoutinePlaneRunning && corotPlane != null){
				coRoutinePlaneRunning = false;
				StopCoroutine (corotPlane);
			}

			if (coRoutinePlayerRunning && corotPlayer != null){
				coRoutinePlayerRunning = false;
				StopCoroutine (corotPlayer);
			}
			isPlaneCamera = currentCameraType == CAMERA_TYPE_AIRPLANE;

			if (pelsara_Vehicle_Airplane.instance != null) {
				// The crosshair shows only in multiplayer and only on the airplane camera.
				pelsara_Vehicle_Airplane.instance.crossHairSprite.enabled = pelsara_MP.mpActive && isPlaneCamera;
			}

			//the camera has changed so we should inform any objects that need to be notified.
			if (event_Camera_Changed != null){
				event_Camera_Changed ();
			}
			timeInFirstPersonCamera = 0;

			Snap_Camera_To_Desired_Position ();
		}

		myCam = cameraList[currentCamera].transform;

		// A requested snap, as set by Set_Starting_Camera, replaces this frame's smoothing and
		// placement entirely.
		if (snapCameraToDesiredRotation) {
			snapCameraToDesiredRotation = false;
			Snap_Camera_To_Desired_Position ();
			return;
		}

		switch (currentCameraType)
		{
		case CAMERA_TYPE_AIRPLANE:
				// Normal chase runs in VR, when the bomb camera is switched off, or when no
				// secondary target is held or being released. Otherwise the view turns toward
				// additionalFollow, and during a release the coroutine controls the rotation.
				if ((pelsara_Variables.vrMode || (additionalFollow == null && !lerpingFromAdditionalFollow && !needToLerpFromAdditionalFollow))  || pelsara_GlobalVariables.dontUseBombCamera) {

					if (myCam != null) {

						if (!pelsara_GlobalVariables.fixedChaseCam) {

							Quaternion newRot;

							Vector3 target;

							// The heading is the parent's forward flattened onto the ground plane.
							// In VR it eases from last frame's rotation by deltaTime * vrLookSpeed
							// * 600 degrees and is flattened again; with VR chase rotation off the
							// last rotation is kept, except on a switch frame.
							if ((!pelsara_Variables.vrMode || pelsara_GlobalVariables.vrChaseCamRotates) || camIndexChange) {
								target = (myCam.parent != null ? myCam.parent.forward : myCam.forward);
								target.y = 0;
								newRot = Quaternion.LookRotation (target, Vector3.up);
								if (pelsara_Variables.vrMode && !camIndexChange) {
									cameraList [currentCamera].transform.rotation = Quaternion.RotateTowards (lastCameraRotation, newRot, pelsara_Main_Game.deltaTimeGamePlay * pelsara_GlobalVariables.vrLookSpeed * airplaneViewRotateRange);
									target  = cameraList [currentCamera].transform.forward;
									target.y = 0;
									newRot = Quaternion.LookRotation(target,Vector3.up);
								}
							} else {
								newRot = lastCameraRotation;
							}

							UpdateRotation (newRot);

							if (myCam.parent != null) {

								// Placement: drop the parent to followObject's height, go
								// planeCameraDistance out from followObject in that horizontal
								// direction, pull back 2.5 * camDistance along the view (2.5 units
								// at camDistance 1), and lift by 0.5.
								Vector3 camLocPos = myCam.parent.position;
								camLocPos.y = followObject.transform.position.y;
								target  = (camLocPos - followObject.transform.position).normalized;
								camLocPos = followObject.transform.position  + target * planeCameraDistance;
								camLocPos += myCam.forward * (-2.5f * pelsara_GlobalVariables.camDistance);
								camLocPos.y += 0.5f;

								if (pelsara_Variables.vrMode) {
									// In VR, x and z ease toward the target while y takes the
									// target value at once; on a switch frame the target is used
									// directly.
									myCam.position = camIndexChange ? camLocPos : Vector3.Lerp (
									myCam.position, 
									camLocPos, 
									pelsara_Main_Game.deltaTimeGamePlay * pelsara_GlobalVariables.vrRotatePlayerCameraSpeed);
									//but keep y position
									camLocPos.x = myCam.position.x;
									camLocPos.z = myCam.position.z;
								}

								myCam.position = camLocPos;
							}

							lastCameraRotation = cameraList [currentCamera].transform.rotation;
						} else {
							// The fixed cam's local position slides from hoodPos at
							// camDistanceFixed 0 to the original camera spot at 1, because
							// fixedCamDirection * fixedCamTravelDistance spans that gap, plus a
							// height from the plane's cameraCurve. Its rotation returns to the
							// original, and the blinder is cleared.
							myCam.localPosition = (myCam.transform.parent != null ?
								(hoodPos + (fixedCamDirection * (fixedCamTravelDistance * pelsara_GlobalVariables.camDistanceFixed)) 
								+ (Vector3.up * pelsara_Vehicle_Airplane.instance.cameraCurve.Evaluate (pelsara_GlobalVariables.camDistanceFixed)))
								: myCam.position);
							myCam.localRotation = (myCam.transform.parent != null ? 
								parentOriginalRot : 
								myCam.localRotation);
							pelsara_Variables.New_Blinder_Scale (0, pelsara_GlobalVariables.blinderValue);
						}
					}
					return;
				}
				// Each frame the view turns toward additionalFollow by 10 * deltaTime of the
				// remaining angle.
				if (additionalFollow != null) {
					Quaternion desRot = Quaternion.LookRotation (additionalFollow.transform.position - myCam.position, Vector3.up);
					UpdateRotation (Quaternion.Lerp (myCam.rotation, desRot, 10f * pelsara_Main_Game.deltaTimeGamePlay));
				}
		        break;

		case CAMERA_TYPE_PLAYER:

			// Game time spent in this view; every switch resets it to 0.
			timeInFirstPersonCamera += pelsara_Main_Game.deltaTimeGamePlay;

			//allow the rotation to look at the additional follow like in chopper mode
			if (additionalFollow != null && !pelsara_Variables.vrMode) {
				Quaternion desRot = Quaternion.LookRotation (additionalFollow.transform.position - myCam.position, Vector3.up);
				UpdateRotation (desRot);
				return;
			}
				

				// Target fallback: the live followObject, else its last remembered position, else
				// the spawn point. A remembered position of zero counts as none, and the same
				// aiming code runs for each target.
				if (followObject != null) {
					lastFollowObject = followObject.transform.position;

				// While the return coroutine runs outside VR, it controls the rotation, so nothing
				// is set here.
				if (pelsara_Variables.vrMode || !lerpingFromAdditionalFollow) {

						Vector3 lookDir = followObject.transform.position - cameraList [currentCamera].transform.position;
						// In VR the pitch is removed so the view stays level.
						lookDir.y= pelsara_Variables.vrMode ? 0 : lookDir.y;

						Quaternion rotation = Quaternion.LookRotation(lookDir, Vector3.up);


						//in vr mode, need to rotate towards the rotatoin, but not if the snapcam is on, just snap to it instead.
						if (!pelsara_Variables.vrMode || !pelsara_GlobalVariables.snapCam) {
							
							if (pelsara_Variables.vrMode) {
								// VR smoothing caps the step at 1200 degrees per second, then
								// lerps by deltaTime * vrLookSpeed * 20; for example, t is 0.4 at
								// 0.02 s with vrLookSpeed 1. In VR, UpdateRotation uses this only
								// during auto-turn or right after a switch.
								rotation = Quaternion.RotateTowards (cameraList [currentCamera].transform.rotation, rotation, pelsara_Main_Game.deltaTimeGamePlay * rotationMaxDegreesPerSec);
								rotation = Quaternion.Lerp (cameraList [currentCamera].transform.rotation, rotation, pelsara_Main_Game.deltaTimeGamePlay * pelsara_GlobalVariables.vrLookSpeed * playerViewRotateRange);
							}
							UpdateRotation (rotation);
						}
						else {
							UpdateRotation (rotation);
						}
					}
				} else {
				// If the followed object is gone, the view keeps looking at where it last was.
				if (lastFollowObject != Vector3.zero) {
					Vector3 lookDir = lastFollowObject - cameraList [currentCamera].transform.position;
					lookDir.y = pelsara_Variables.vrMode ? 0 : lookDir.y;

					Quaternion rotation = Quaternion.LookRotation(lookDir, Vector3.up);


					//in vr mode, need to rotate towards the rotatoin, but not if the snapcam is on, just snap to it instead.
					if (!pelsara_Variables.vrMode || !pelsara_GlobalVariables.snapCam) {

						if (pelsara_Variables.vrMode) {
							rotation = Quaternion.RotateTowards (cameraList [currentCamera].transform.rotation, rotation, pelsara_Main_Game.deltaTimeGamePlay * rotationMaxDegreesPerSec);
							rotation = Quaternion.Lerp (cameraList [currentCamera].transform.rotation, rotation, pelsara_Main_Game.deltaTimeGamePlay * pelsara_GlobalVariables.vrLookSpeed * playerViewRotateRange);
						}
						UpdateRotation (rotation);
					}
					else {
						UpdateRotation (rotation);
					}
				} else if (defaultFollowObject != null) {
					Vector3 lookDir = defaultFollowObject.transform.position - cameraList [currentCamera].transform.position;
					lookDir.y= pelsara_Variables.vrMode ? 0 : lookDir.y;

					Quaternion rotation = Quaternion.LookRotation(lookDir, Vector3.up);

					//in vr mode, need to rotate towards the rotatoin, but not if the snapcam is on, just snap to it instead.
					if (!pelsara_Variables.vrMode || !pelsara_GlobalVariables.snapCam) {

						if (pelsara_Variables.vrMode) {
							rotation = Quaternion.RotateTowards (cameraList [currentCamera].transform.rotation, rotation, pelsara_Main_Game.deltaTimeGamePlay * rotationMaxDegreesPerSec);
							rotation = Quaternion.Lerp (cameraList [currentCamera].transform.rotation, rotation, pelsara_Main_Game.deltaTimeGamePlay * pelsara_GlobalVariables.vrLookSpeed * playerViewRotateRange);
						}
						UpdateRotation (rotation);
					}
					else {
						UpdateRotation (rotation);
					}
				}
		    }
			break;
		}
	}

	/// <summary>
	/// Hides this controller's cameras, hands camera and audio-listener control back to the UI, and
	/// removes every handler it added. It also clears the static references so nothing keeps
	/// pointing at a destroyed component.
	/// </summary>
	void OnDestroy()
	{
		for (byte i = 0; i < numCameras; i++)
			if(cameraList[i] != null)
			cameraList[i].SetActive(false);

		pelsara_UI.instance.Set_Cameras_To_Starting_Scene_Defaults();
		pelsara_UI.instance.Set_Main_Audio_Listener_Status(true);
		if (pelsara_Main_Game.instance != null) {
			pelsara_Main_Game.instance.cb_OptionsChanged -= Options_Changed;
		}
		PELSARA_UI_Window_Options.event_fixedCamDistanceChanged -= Update_Fixed_Cam_Variables;

		MelriVia.pelsara_Manager_VR.instance.cb_VR_Status_Changed -= VR_Status_Changed;
		instance = null;
		currentCameraTransform = null;
		event_Camera_Changed = null;

		pelsara_Variables.mainPlayerCameraTransform = null;
		pelsara_Variables.mainPlayerCamera = null;

		pelsara_VR_Hand.Set_All_Hands_Parent(null);
	}

	/// <summary>
	/// Slot 0 is always replaced by the main player's camera root. startingCamera must be a valid
	/// index, and cameraType must be at least as long as cameraList. Unlike Set_Camera, this
	/// activates the starting camera immediately.
	/// </summary>
	public void Initialize_Cameras()
	{
		numCameras = (byte)cameraList.Length;
		currentCamera = startingCamera;
		cameraList[0] = pelsara_MainPlayer.instance.mainCameraRoot;
		for (byte i = 0; i < numCameras; i++)
			if (cameraList[i] != null)
				cameraList[i].SetActive(false);
		cameraList[currentCamera].SetActive(true);
		currentCameraTransform = cameraList[currentCamera].transform;
		needToChangeCamera = false;
		currentCameraType = cameraType[currentCamera];
		isPlaneCamera = currentCameraType == CAMERA_TYPE_AIRPLANE;
		sceneManager.Camera_Changed();
	}

	//the purpose of this function is to prevent big snaps of the camera FOV making the player feel sick
	//quick FOV changes in vr are bad, but if the player turns 180 instantly, they wont really notice the FOV change
	void UpdateRotation(Quaternion rot)
	{
		// Single entry point for setting the active camera's rotation from LateUpdate and the
		// coroutines.
		Transform myCamera = cameraList [currentCamera].transform;

		// The first call for a camera index, or the first after lastCmr is reset, records the
		// current rotation as the baseline and marks a change, so rot is applied directly below.
		if (lastCmr != currentCamera) {
			lastCameraRotation = cameraList [currentCamera].transform.rotation;
			lastCmr = currentCamera;
			lastRot = myCamera.rotation;
			cameraChangedOccured = true;

		}

		// rot is applied as given outside VR, during auto-turn, on airplane cameras, or right
		// after a switch. Otherwise, in VR player view, rot is ignored and only trigger snap turns
		// move the camera.
		if (!pelsara_Variables.vrMode || pelsara_GlobalVariables.autoTurn || currentCameraType == CAMERA_TYPE_AIRPLANE || cameraChangedOccured) {


			//only do this additional caluclations if we are in vr mode.
			if (pelsara_Variables.vrMode && currentCameraType != CAMERA_TYPE_AIRPLANE) {
				// Turn speed is the angle since the last applied rotation times
				// pelsara_Time.invDeltaTimeRealTime, and the scale is 1 - speed /
				// blinderRotationAmount. With blinderRotationAmount 15 and a factor of 60, a
				// 0.125-degree step gives 7.5 and a scale of 0.5.
				float rotateAmount = Quaternion.Angle (lastRot, rot) * pelsara_Time.invDeltaTimeRealTime;
				pelsara_Variables.New_Blinder_Scale (1f - (rotateAmount * invSnapRotationThreshold), pelsara_GlobalVariables.blinderValue);
			}

			cameraChangedOccured = false;
			lastRot = rot;
			myCamera.rotation = rot;
		} else {
			if (rotateCameraLeft)
			{
				rotateCameraLeft = false;
				// Turns toward the camera's left. With snapCam the step limit is 90 * vrLookSpeed,
				// a full 90-degree snap at vrLookSpeed 1; without it the turn is a smooth
				// vrLookSpeed * 90 degrees per second. Pitch is then removed and the timer is
				// moved off zero so the held-trigger delay applies.
				myCamera.rotation = Quaternion.RotateTowards(myCamera.rotation, Quaternion.LookRotation(-myCamera.right),
					pelsara_GlobalVariables.snapCam ? 90 * pelsara_GlobalVariables.vrLookSpeed : pelsara_GlobalVariables.vrLookSpeed * playerViewManualTurnRotateRange * pelsara_Main_Game.deltaTimeGamePlay);
                Vector3 forw = myCamera.transform.forward; forw.y = 0;
                myCamera.rotation = Quaternion.LookRotation(forw);
                pelsara_Variables.New_Blinder_Scale (0, pelsara_GlobalVariables.blinderValue);
				rotateCameraTimer = -0.0001f;
			} else
			{
				if (rotateCameraRight)
				{
					rotateCameraRight = false;
                    myCamera.rotation = Quaternion.RotateTowards(myCamera.rotation, Quaternion.LookRotation(myCamera.right),
                        pelsara_GlobalVariables.snapCam ? 90 * pelsara_GlobalVariables.vrLookSpeed : pelsara_GlobalVariables.vrLookSpeed * playerViewManualTurnRotateRange * pelsara_Main_Game.deltaTimeGamePlay);
                    Vector3 forw = myCamera.transform.forward; forw.y = 0;
                    myCamera.rotation = Quaternion.LookRotation(forw);
                    pelsara_Variables.New_Blinder_Scale (0, pelsara_GlobalVariables.blinderValue);
					rotateCameraTimer = 0.0001f;
				}
			}

            lastRot = myCamera.rotation;
		}
	}

    /// <summary>
    /// Sets the rotation at once, with no smoothing or blinder, choosing targets the same way
    /// LateUpdate does; it runs on switches, on requested snaps, and for some option changes.
    /// </summary>
    void Snap_Camera_To_Desired_Position ()
	{
		myCam = cameraList[currentCamera].transform;

		switch (currentCameraType)
		{
		case CAMERA_TYPE_AIRPLANE:

			//if chasing or fixed cam is on for plane only
			if (pelsara_Variables.vrMode || (additionalFollow == null) || pelsara_GlobalVariables.dontUseBombCamera) {

				//if they are not using fixed chase cam, then need to keep everything snapping in caase there is a transition
				if (!pelsara_GlobalVariables.fixedChaseCam) {
					Vector3 direction = myCam.parent != null ? myCam.parent.transform.forward : myCam.forward;
					direction.y = 0;
					myCam.rotation = Quaternion.LookRotation (direction, Vector3.up);
					lastCameraRotation = myCam.rotation;
				}
				return;
			}

			//chasing but not fixed cam sets the rotation to follow the bomb
			if (additionalFollow != null) {
				myCam.rotation = Quaternion.LookRotation(additionalFollow.transform.position-myCam.position, Vector3.up);
			}
			break;

		case CAMERA_TYPE_PLAYER:

			//snap towards the bomb instead if applicable.
			if (additionalFollow != null && !pelsara_Variables.vrMode) {
				myCam.rotation = Quaternion.LookRotation (additionalFollow.transform.position - myCam.position, Vector3.up);
				return;
			}

			//otherwise snap towards the plane.

			if (followObject != null) {
				lastFollowObject = followObject.transform.position;
				Vector3 direction = followObject.transform.position-myCam.position;
				direction.y = pelsara_Variables.vrMode ? 0 : direction.y;
				myCam.rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
			else{
				if (lastFollowObject != Vector3.zero) {
					Vector3 direction = lastFollowObject-myCam.position;
					direction.y = pelsara_Variables.vrMode ? 0 : direction.y;
					myCam.rotation = Quaternion.LookRotation(direction, Vector3.up);
					return;
				}
				if (defaultFollowObject != null) {
					Vector3 direction = defaultFollowObject.transform.position-myCam.position;
					direction.y = pelsara_Variables.vrMode ? 0 : direction.y;
					myCam.rotation = Quaternion.LookRotation(direction, Vector3.up);
					return;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Returns the yaw difference from A to B in degrees, within -180..180, using atan2 on each
	/// forward's x and z. For example, A facing +z (0) and B facing +x (90) gives 90; pitch and
	/// roll are ignored.
	/// </summary>
	float SignedAngle(Quaternion rotationA, Quaternion rotationB)
	{
		Vector3 fromA = rotationA * Vector3.forward;
		Vector3 toB = rotationB * Vector3.forward;

		float angA = Mathf.Atan2(fromA.x, fromA.z) * Mathf.Rad2Deg;
		float angB = Mathf.Atan2(toB.x, toB.z) * Mathf.Rad2Deg;

		return Mathf.DeltaAngle(angA, angB);
	}

	/// <summary>
	/// Eases the airplane view from its rotation at release back to the plane's level heading, or
	/// with the fixed chase cam to the original local rotation, by evaluating the curve at
	/// timer/duration. It stops early if the camera or its parent disappears, restores the
	/// fixed-cam pose at the end, and clears the flags that hold LateUpdate back.
	/// </summary>
	IEnumerator ReturnToNormalCamPositionPlaneView_Coroutine()
	{
		float timer = 0f;
		Transform myCam = cameraList[currentCamera].transform;
		Quaternion newRot = Quaternion.identity;
		Quaternion startRot = myCam.rotation;
		// Lets LateUpdate stop this coroutine if the camera switches mid-ease.
		coRoutinePlaneRunning = true;
		do
		{
			if (myCam == null || myCam.parent == null)
				break;
			//the only time I need to snap back to the original position in this lerp back coroutine is when outside the fixed chase cam. Because if it is inside, it will be positioned correctly.
			if (pelsara_GlobalVariables.fixedChaseCam)
			{
				// The local rotation is reset first so myCam.rotation yields this frame's world
				// target; the eased rotation applied below then overwrites it.
				myCam.localRotation = parentOriginalRot;
				newRot = myCam.rotation;
			}
			else {
				Vector3 direction = myCam.parent.transform.forward;
				direction.y = 0;
                newRot = Quaternion.LookRotation(direction, Vector3.up);
			}

			// startRot stays fixed while newRot is recomputed each frame, so a moving plane is
			// tracked during the ease.
			UpdateRotation (Quaternion.Lerp (startRot, newRot, additionalFollowNullLerp.Evaluate (timer * invDuration)));
			timer += pelsara_Main_Game.deltaTimeGamePlay;
			yield return null;
		} while (timer < duration);

		if (myCam != null && pelsara_GlobalVariables.fixedChaseCam)
		{
            myCam.localPosition = parentOriginalPos;
			myCam.localRotation = parentOriginalRot;
		}

		lerpingFromAdditionalFollow = false;
		coRoutinePlaneRunning = false;
	}

	/// <summary>
	/// Same ease for the player view, aiming at followObject from the rotation held at release;
	/// followObject must exist for the whole ease.
	/// </summary>
	IEnumerator ReturnToNormalCamPositionPlayerView_Coroutine()
	{
		float timer = 0f;
		Transform myCam = cameraList[currentCamera].transform;
		Quaternion startRot = myCam.rotation;
		coRoutinePlayerRunning = true;
		do
		{
			if (myCam == null || myCam.parent == null)
				break;

			Quaternion rot = Quaternion.LookRotation((followObject.transform.position - cameraList [currentCamera].transform.position), Vector3.up);
			UpdateRotation (Quaternion.Lerp (startRot, rot, additionalFollowNullLerp.Evaluate (timer * invDuration)));
			timer += pelsara_Main_Game.deltaTimeGamePlay;
			yield return null;
		} while (timer < duration);

		lerpingFromAdditionalFollow = false;
		coRoutinePlayerRunning = false;
	}

	/// <summary>
	/// Tries the other slots in order after the current one, wrapping around, and queues the first
	/// one that is non-null and has an active root. With 3 cameras and current 2 it checks 0, then
	/// 1; the current camera is never rechecked, and with one camera nothing happens.
	/// </summary>
	public void Cycle_Camera(){
		if (numCameras < 1) {
			return;
		}
		byte checkCamera = (byte)((currentCamera+1) % numCameras);
        if (checkCamera >= numCameras) {
            checkCamera = 0;
        }
		for (byte i = 0, m = (byte)(numCameras - 1); i < m; ++i) {
			if (cameraList [checkCamera] != null) {
				if (cameraList [checkCamera].transform.root.gameObject.activeSelf) {
					Set_Camera (checkCamera);
					return;
				}
			}
			checkCamera=(byte)((checkCamera+1) % numCameras);
		}
	}

	/// <summary>
	/// Queues a switch for LateUpdate. An out-of-range ID clamps to the last index, so 7 with 3
	/// cameras becomes 2; with no cameras the call is ignored.
	/// </summary>
	public void Set_Camera(byte cameraID)
	{
		if (cameraID >= numCameras) {
			if (numCameras < 1) {
				return;
			}
			cameraID = (byte)(numCameras - 1);
		}
		newCamera = cameraID;
		needToChangeCamera = true;
	}

	public void Set_Starting_Camera()
	{
		// The snap request makes the first frame on the starting camera face its target without
		// easing.
		snapCameraToDesiredRotation = true;
		Set_Camera (startingCamera);
	}

	public byte Get_Camera_Type()
	{
		// With no cameras it reports 0, which is the airplane type value.
		if (numCameras < 1) {
			return 0;
		}
		return currentCameraType;
	}

	public void Set_Camera_To_First_Camera_Of_Type(byte cType)
	{
		//cycle through cameras and find the first camera of the given type
		for (byte i = 0; i < numCameras; i++){
			if (cameraType[i] == cType)
			{
				Set_Camera(i);
				return;
			}
		}
	}

	public void Options_Changed(byte id){
		// Handles option IDs 6, 7 and 8; any other ID is ignored.
		switch (id) {
		case 6:
			{
				// In player view, the current heading is flattened, the blinder reset, and the
				// view re-snapped to its target.
				if (currentCameraType == CAMERA_TYPE_PLAYER) {
					Transform myCamera = cameraList [currentCamera].transform;
					Vector3 direction = myCamera.transform.forward;
                    direction.y = 0;
					myCamera.rotation = Quaternion.LookRotation (direction);
					lastRot = myCamera.rotation;
					pelsara_Variables.New_Blinder_Scale (0, pelsara_GlobalVariables.blinderValue);
					Snap_Camera_To_Desired_Position ();
				}
			}
			break;
		case 7:
			{
				if (currentCameraType == CAMERA_TYPE_AIRPLANE && !pelsara_GlobalVariables.fixedChaseCam) {
					Snap_Camera_To_Desired_Position ();
				}
			}
			break;
		case 8:
			{
				// For the non-fixed airplane chase cam, the view is re-aimed and then placed with
				// the same formula LateUpdate uses; myCam.parent must exist here.
				if (currentCameraType == CAMERA_TYPE_AIRPLANE && !pelsara_GlobalVariables.fixedChaseCam && followObject != null) {
					Snap_Camera_To_Desired_Position ();
					myCam = cameraList[currentCamera].transform;
					Vector3 camLocPos = myCam.parent.position;
					camLocPos.y = followObject.transform.position.y;
					Vector3 target  = (camLocPos - followObject.transform.position).normalized;
					camLocPos = followObject.transform.position  + target * planeCameraDistance;
					camLocPos += myCam.forward * (-2.5f* pelsara_GlobalVariables.camDistance);
					camLocPos.y += 0.5f;
					myCam.position = camLocPos;
				}
			}
			break;
		}
	}


	//needed for changing planes
	public void Update_Plane_Camera(GameObject newCamera, GameObject planeGameObject){
		// followObject becomes the new plane, so the chase and player views track it from the next
		// frame.
		followObject = planeGameObject;
		lerpingRotationFactor = 10f;
		// Only the first airplane-type slot is replaced. The hood and original camera pose are
		// captured before the distance values are recomputed, and the new camera starts inactive
		// so a later switch activates it.
		for (byte i = 0; i < numCameras; i++){
			if (cameraType[i] == CAMERA_TYPE_AIRPLANE)
			{
                hoodPos = pelsara_Vehicle_Airplane.instance.planeHood.localPosition;
                parentOriginalPos = newCamera.transform.localPosition;
                parentOriginalRot = newCamera.transform.localRotation;
                fixedCamDirection = parentOriginalPos - hoodPos;
                fixedCamTravelDistance = fixedCamDirection.magnitude;
                fixedCamDirection = fixedCamDirection.normalized;

				planeCameraDistance = (planeGameObject.transform.position - newCamera.transform.position).magnitude;

				Update_Fixed_Cam_Variables ();

                cameraList[i] = newCamera;
                if (cameraList[i].activeSelf)
                {
                    cameraList[i].SetActive(false);
                }
                break;
            }
		}
	}

	void Update_Fixed_Cam_Variables()
	{
		// For example, camDistanceFixed 0.5 with a hood-to-camera distance of 2 puts the camera 1
		// unit from the hood toward its original spot, raised by cameraCurve(0.5).
		fixedCamLocalPosition = hoodPos + (fixedCamDirection * (fixedCamTravelDistance * pelsara_GlobalVariables.camDistanceFixed)) 
			+ (Vector3.up * pelsara_Vehicle_Airplane.instance.cameraCurve.Evaluate (pelsara_GlobalVariables.camDistanceFixed));
	}


	//                             ****NEEDED FOR OTHER PLAYER PLANES***.
	//Needed because when the temp plane gets destroyed, the camera wont follow it anymore unless we send it back to the spawn.
	public void Set_Follow_Object_To_Default_Spawn_View()
	{
		// Points the views at the spawn point and clears the target held by
		// PlayerObjectController.
		lerpingRotationFactor = 5f;
		followObject= defaultFollowObject;
		PlayerObjectController.instance.transformToFollow = null;
	}

	public static Camera GetCurrentCamera()
	{
		// Looks for a Camera on the active camera object itself, then its children, then its
		// parents; it needs a live instance and may return null.
		GameObject activeCam = pelsara_Camera_Controller.instance.cameraList [pelsara_Camera_Controller.instance.currentCamera];
		Camera cam = activeCam.GetComponent<Camera> ();
		if (cam == null) {
			cam = activeCam.GetComponentInChildren<Camera> ();
		}

		if (cam == null) {
			cam = activeCam.GetComponentInParent<Camera> ();
		}

		return cam;
	}

	public void Stop_Following_Other_Object(GameObject objectToNoLongerFollow){
		//is the additional follow the object being destroyed?
		additionalFollow = (additionalFollow == objectToNoLongerFollow) ?  null : additionalFollow;
	}
	
	//needed for switching screen modes with the VR mode
	public void VR_Status_Changed(bool isInVr){
		// Makes UpdateRotation re-baseline on its next call, because -2 matches no camera index.
		lastCmr = -2;
	}
}
