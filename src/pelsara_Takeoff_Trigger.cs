/*
 * Records the first exit of an airplane from this trigger: if no takeoff is set yet, it marks
 * takeoff, clears landing and stores the level time.
 */
using UnityEngine;

public class pelsara_Takeoff_Trigger : MonoBehaviour
{
    void OnTriggerExit(Collider other)
    {
        if (!GameManager.instance.TakeoffSuccessfully)
        {
            if (other.transform.root.GetComponent<pelsara_Vehicle_Airplane>() != null)
            {
                GameManager.instance.LandedSuccessfully = false;
                GameManager.instance.TakeoffSuccessfully = true;
                GameManager.instance.takeOffTime = Time.timeSinceLevelLoad;
            }
        }
    }
}
