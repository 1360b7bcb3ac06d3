/*
 * Polls OVRPlugin every frame for changes in input focus and user presence, mirrors presence into
 * pelsara_Manager_VR.headsetPresent, and raises static events only when a value changes. Start
 * takes the initial values without firing events and subscribes the two GameManager handlers;
 * OnDestroy removes them.
 */
using UnityEngine;

namespace MelriVia
{
    /// <summary>
    /// Holds the delegates for Oculus hardware
    /// </summary>
    public class pelsara_Oculus : MonoBehaviour
    {
        public delegate void Oculus_Event(bool status);
        /// <summary>
        /// The events are static, so every instance's Start adds the handlers again and each
        /// OnDestroy removes one copy.
        /// </summary>
        public static Oculus_Event event_User_Is_Present_Changed;
        public static Oculus_Event event_Input_Focus_Changed;
        
        private bool isUserPresent = false;
        private bool hasInputFocus = false;
        protected virtual void Start()
        {
            hasInputFocus = OVRPlugin.hasInputFocus;
            isUserPresent = OVRPlugin.userPresent;
            pelsara_Manager_VR.headsetPresent = isUserPresent;
            event_User_Is_Present_Changed += GameManager.User_Is_Present_Changed;
            event_Input_Focus_Changed += GameManager.Input_Focus_Changed;

        }
        private void OnDestroy()
        {
            event_User_Is_Present_Changed -= GameManager.User_Is_Present_Changed;
            event_Input_Focus_Changed -= GameManager.Input_Focus_Changed;
        }
        private void Update()
        {
            

            if (hasInputFocus != OVRPlugin.hasInputFocus)
            {
                hasInputFocus = OVRPlugin.hasInputFocus;
                // The null check covers the case where nothing is subscribed.
                if (event_Input_Focus_Changed != null)
                {
                    event_Input_Focus_Changed(hasInputFocus);
                }
            }

            

            // headsetPresent is updated before listeners run, so handlers already see the new
            // value.
            if (isUserPresent != OVRPlugin.userPresent)
            {
                isUserPresent = OVRPlugin.userPresent;
                pelsara_Manager_VR.headsetPresent = isUserPresent;
                if (event_User_Is_Present_Changed != null)
                {
                    event_User_Is_Present_Changed(isUserPresent);
                }
            }


        }
    }
}
