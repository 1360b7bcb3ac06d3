/*
 * Trigger volume that confirms a landing. After a successful takeoff, it accumulates contact time
 * while an airplane stays inside, and reports success once more than two seconds have passed,
 * forward speed is exactly zero and touchdown came at least 15 seconds after takeoff. Leaving the
 * trigger resets the timer and the touchdown time.
 */
using UnityEngine;

public class pelsara_Landing_Trigger : MonoBehaviour
{
    bool landedTimeSet;
    float groundedTimer;
    float timeOfLanding;
    float timeToRemainStopped = 2f;
    Unity_AirplanePhysics unity_AirplanePhysics;

    private void OnTriggerStay(Collider other)
    {
        if (GameManager.instance.TakeoffSuccessfully && !GameManager.instance.LandedSuccessfully)
        {
            if ((unity_AirplanePhysics = other.transform.root.GetComponentInChildren<Unity_AirplanePhysics>()) != null)
            {
                if (!landedTimeSet)
                {
                    landedTimeSet = true;
                    timeOfLanding = Time.timeSinceLevelLoad;
                }
                groundedTimer += Time.deltaTime;

                if (groundedTimer > timeToRemainStopped)
                {
                    // The touchdown time stays fixed while the plane is inside. A touchdown 10 s
                    // after takeoff therefore returns here on every stay until the plane exits and
                    // re-enters.
                    if ((timeOfLanding - GameManager.instance.takeOffTime) < 15)
                        return;

                    if (unity_AirplanePhysics.ForwardSpeed == 0f)
                    {
                        GameManager.instance.LandingSuccess();
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        groundedTimer = 0f;
        landedTimeSet = false;
    }
}
