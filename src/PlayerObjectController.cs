/*
 * Shows one randomly chosen player model, hides it while a menu is open in cockpit camera view,
 * and turns mainTransform each late frame. With a current camera, it stores the camera's flattened
 * heading in toPlaneRotation. When the airplane rigidbody also exists, it faces mainTransform
 * horizontally from its starting position toward the aircraft. Without a camera, mainTransform
 * eases back to its starting rotation. Start sets the model count, so EnableRandomPlayerObject
 * picks nothing if it is called before Start.
 */
using System;
using UnityEngine;

using MelriVia;


public class PlayerObjectController : MonoBehaviour
{

    public static PlayerObjectController instance;

    public Transform mainTransform;

    public GameObject[] playerObjects;


    [NonSerialized]
    public Transform transformToFollow;

    [NonSerialized]
    public Quaternion toPlaneRotation;

    public float ROTATION_SPEED = 2.5f;

    [NonSerialized]
    public pelsara_Renderer_List mainPlayerRenderList;



    private byte numPlayerObjects;
    private bool isVisible = true;
    private GameObject currentPlayerModel;
    private Quaternion startRotation;

    private Vector3 localVarVec1 = Vector3.zero;
    private Vector3 localVarVec2 = Vector3.zero;

  

    void Awake()
    {

        instance = this;

    }

    // Use this for initialization
    void Start ()
    {

        numPlayerObjects = (byte) playerObjects.Length;

        EnableRandomPlayerObject();

        startRotation = mainTransform.rotation;

        localVarVec1 = mainTransform.position;
    }

    void OnDestroy()
    {

        instance = null;

    }
    // Update is called once per frame
    void Update ()
    {

        // inMenu equal to isVisible means the menu state changed since the last toggle: visible
        // with the menu now open hides the model, and hidden with the menu now closed restores it,
        // checked only in cockpit view.
        if (pelsara_UI.inMenu == isVisible && pelsara_Camera_Controller.instance.currentCameraType == pelsara_Camera_Controller.Camera_Type.Cockpit)
        {
            isVisible = !pelsara_UI.inMenu;

            if (!isVisible)
            {

                mainPlayerRenderList.Set_Invisible_And_Save_State();

            }
            else
            {

                mainPlayerRenderList.Restore_Saved_State();

            }

        }

    }

    void LateUpdate ()
    {

        if (pelsara_Camera_Controller.currentCameraTransform)
        {

            toPlaneRotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(pelsara_Camera_Controller.currentCameraTransform.forward, Vector3.up), Vector3.up);



            if (Unity_AirplanePhysics.instance != null && Unity_AirplanePhysics.instance.m_Rigidbody != null)
            {
          
                // Only x and z are set and y stays 0, so the model turns about the vertical axis
                // only.
                localVarVec2.x = Unity_AirplanePhysics.instance.m_Rigidbody.position.x - localVarVec1.x;
                localVarVec2.z = Unity_AirplanePhysics.instance.m_Rigidbody.position.z - localVarVec1.z;

                mainTransform.rotation = Quaternion.LookRotation(localVarVec2, Vector3.up);



            }

        } else {

            // ROTATION_SPEED is a per-frame cap in degrees with no delta time, so the return speed
            // depends on frame rate.
            mainTransform.rotation = Quaternion.RotateTowards(mainTransform.rotation,  startRotation, ROTATION_SPEED);
        }

        
    }



    public void EnableRandomPlayerObject()
    {

        if (numPlayerObjects > 0)
        {

            for (byte i = 0; i < numPlayerObjects; i++)
            {

                playerObjects[i].SetActive(false);

            }

            // Random.Range with ints excludes the upper bound, so the index runs from 0 to count
            // minus 1.
            currentPlayerModel = playerObjects[UnityEngine.Random.Range(0, numPlayerObjects)];
            currentPlayerModel.SetActive(true);


            mainPlayerRenderList = currentPlayerModel.GetComponent<pelsara_Renderer_List>();
        }




    }






}
