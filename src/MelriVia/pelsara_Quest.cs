/*
 * Detects which Quest headset the app runs on and stores it in a static field that other scripts
 * read, such as the material picker keyed on it. On Start it also asks for microphone permission
 * when that permission has not yet been granted.
 */
using UnityEngine;


namespace MelriVia
{
    public class pelsara_Quest : pelsara_Oculus
    {
        public   enum       Quest_Model { Quest, Quest2, OculusLinkQuest, OculusLinkQuest2 }
        /// <summary>
        /// Keeps the OculusLinkQuest default when the headset type matches none of the cases below.
        /// </summary>
        public               static Quest_Model questHeadsetModel = Quest_Model.OculusLinkQuest;

        protected override void Start()
        {
            base.Start();
            if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.RECORD_AUDIO"))
            {
                UnityEngine.Android.Permission.RequestUserPermission("android.permission.RECORD_AUDIO");
            }
            switch (OVRPlugin.GetSystemHeadsetType())
            {
                case OVRPlugin.SystemHeadset.Oculus_Quest: questHeadsetModel = Quest_Model.Quest; return;
                case OVRPlugin.SystemHeadset.Oculus_Quest_2: questHeadsetModel = Quest_Model.Quest2; return;
                case OVRPlugin.SystemHeadset.Oculus_Link_Quest: questHeadsetModel = Quest_Model.OculusLinkQuest; return;
                case OVRPlugin.SystemHeadset.Oculus_Link_Quest_2: questHeadsetModel = Quest_Model.OculusLinkQuest2; return;
            }
        }
    }
}
