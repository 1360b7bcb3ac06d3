/*
 * Turns an orbit offset around the vertical axis in response to one-finger touch drags on mobile
 * or left-mouse drags elsewhere, and each frame eases the main camera toward a pivot point; none
 * of this happens while rotateAround is set. A helper object is updated every frame with the
 * selected camera position.
 */
using UnityEngine;

public class pelsara_Chopper_View_Camera : MonoBehaviour
{
    public static pelsara_Chopper_View_Camera instance;

    public Camera mainCam;
    public bool rotateCam;
    public byte currentCamera;
    public float camSpeed;
    public Transform planePivot;
    public Transform[] cameraPositions;
    public PELSARA_UI_MouseOverHelper dirHelper;

	public Transform cameraOffset;

	public bool rotateAround = false;
    float camRot;

    Transform mainCamTrans, cameraTransform;

    Vector3 camPos, camRotation;
    void Awake(){
        instance = this;
    }


    void Start()
    {
        mainCamTrans = mainCam.transform;
        // Index 1 is used, so cameraPositions needs at least two entries.
        currentCamera = 1;
        cameraTransform = cameraPositions[currentCamera];
    }

	void Update(){

        dirHelper.Update3DHelper();
        dirHelper.Update3DHupdatePos(cameraTransform.position);
        if (!rotateAround) {

            if (Application.isMobilePlatform && Input.touchCount == 1 && !pelsara_MP_UI_Chat_Box.windowActive)
            {

                Touch touch = Input.GetTouch(0);
                // Drags in the first 0.3 s after the level loads are ignored; horizontal drag is
                // scaled by -0.3.
                if (touch.phase == TouchPhase.Moved && ((Time.timeSinceLevelLoad - pelsara_Main_Game.instance.timeLevelWasLoaded) > 0.3f))
                {
                    camRot += -touch.deltaPosition.x * 0.3f;
                    rotateCam = Input.touchCount == 1;
                } else {
                    rotateCam = false;
                }
            }
            else
            {
                if (Input.GetMouseButton(0) && !pelsara_MP_UI_Chat_Box.windowActive)
                {
                    camRot += Input.GetAxisRaw("Mouse X") * 3;
                    rotateCam = true;
                }
                else
                {
                    rotateCam = false;
                }
            }

            // camRot is spent only when the helper is not forcing rotation; otherwise it keeps
            // accumulating.
            if (!dirHelper.forceRot) {
                cameraOffset.Rotate(Vector3.up, camRot * Time.deltaTime * 2);
                camRot = 0;
            }

            //interpolate the camera towards the plane pivot
            camPos = Vector3.Lerp(mainCamTrans.position, planePivot.position, pelsara_Main_Game.deltaTimeGamePlay*camSpeed);
            mainCamTrans.position = camPos;
        }
	}
}
