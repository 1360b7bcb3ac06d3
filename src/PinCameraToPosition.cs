/*
 * Moves the active camera each late frame to a point that is either an offset from this object or
 * a fixed world position. It caches the camera's transform on the first frame the camera is found,
 * and a red editor gizmo marks the same point.
 */
using MelriVia;
using UnityEngine;

public class PinCameraToPosition : MonoBehaviour
{


    public Vector3 position;
    public bool localPosition = true;

    Transform camTransform;
    
	void LateUpdate ()
    {
		if (camTransform == null) {

            if (pelsara_Camera_Controller.instance.cameraList[(int) pelsara_Camera_Controller.instance.currentCamera] != null) {
                

                camTransform = pelsara_Camera_Controller.instance.cameraList[(int)pelsara_Camera_Controller.instance.currentCamera].transform;
            }
            

        } else {


        	if (localPosition)
	        {

	            // The offset is added without rotation: an object at (10,0,5) with position
	            // (0,2,-3) puts the camera at (10,2,2).
	            camTransform.position = this.transform.position + position;

	        }
	        else
	        {
	            camTransform.position = position;

	        }


        }

    }
	
	private void OnDrawGizmos()
	{
	
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(localPosition ? this.transform.position + position : position, 0.025f);


	}


}
