/*
 * Switches a camera rig between VR and flat-screen use by enabling one script list and disabling
 * the other, following pelsara_Variables.vrMode. The mode is checked each time the rig is enabled,
 * and the VR manager's status callback also triggers a switch; the callback is subscribed in Start
 * and removed in OnDestroy when the manager exists.
 */
using UnityEngine;

using MelriVia;

public class pelsara_VR_Camera_Changer : MonoBehaviour
{
    public MonoBehaviour[] scriptsNonVr;
    public MonoBehaviour[] scriptsVr;
    public bool isInVr;
    public Camera mainCamera;

    void Start()
    {
        if (pelsara_Manager_VR.instance != null)
        {
            pelsara_Manager_VR.instance.cb_VR_Status_Changed += VR_Status_Changed;
        }
    }

    public void OnEnable()
    {
        // isInVr holds the mode last applied, so the switch runs only when the global mode
        // differs; the first OnEnable compares against the inspector value.
        if (pelsara_Variables.vrMode != isInVr)
        {
            Set_Vr_Mode();
        }
    }

    private void OnDestroy()
    {
        //remove callbacks
        if (pelsara_Manager_VR.instance != null)
        {
            pelsara_Manager_VR.instance.cb_VR_Status_Changed -= VR_Status_Changed;
        }
    }

    //enable / disable scripts that reference cameras to change between vr and non vr modes
    public void Set_Vr_Mode()
    {
        //enable / disable vr scripts
        if (pelsara_Variables.vrMode)
        {
            for (byte i = 0; i < scriptsNonVr.Length; ++i)
            {
                scriptsNonVr[i].enabled = false;
            }

            for (byte i = 0; i < scriptsVr.Length; ++i)
            {
                scriptsVr[i].enabled = true;
            }

            isInVr = true;

            return;
        }

        // The list being left is disabled before the other list is enabled, in both branches.
        for (byte i = 0; i < scriptsVr.Length; ++i)
        {
            scriptsVr[i].enabled = false;
        }

        //enable / disable vr scripts
        for (byte i = 0; i < scriptsNonVr.Length; ++i)
        {
            scriptsNonVr[i].enabled = true;
        }

        isInVr = false;

        //reset new flat screen primary camera
        transform.localPosition = Vector3.zero;
        // Only the flat-screen branch resets the local pose and sets a 60-degree field of view.
        transform.localRotation = Quaternion.identity;
        mainCamera.fieldOfView = 60.0f;
    }

    /// <summary>
    /// Ignores its argument and reads pelsara_Variables.vrMode through Set_Vr_Mode.
    /// </summary>
    public void VR_Status_Changed(bool isInVrMode)
    {
        Set_Vr_Mode();
    }
}
