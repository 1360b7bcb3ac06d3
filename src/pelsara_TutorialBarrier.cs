/*
 * Any collider entering this trigger returns the plane to the tutorial reset point, without
 * counting a crash.
 */
using UnityEngine;

public class pelsara_TutorialBarrier : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        pelsara_Tutorial.instance.ResetPosition(false);
    }

}
