/*
 * Switches camera shadows, post-processing and a list of scripts on or off by comparing
 * pelsara_GlobalVariables.qualityLevel against per-item thresholds. Awake applies the settings at
 * once and subscribes to pelsara_Quality's change event, Start applies them again, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace MelriVia
{
    public class pelsara_Quality_Scripts : MonoBehaviour
    {
        public Camera mainCamera;

        public UniversalAdditionalCameraData camData;

        [System.Serializable]
        public class Quality_Profile  
        {
            public MonoBehaviour  script;
            /// <summary>
            /// Inclusive threshold: the script runs when qualityLevel is at least this value.
            /// </summary>
            public int           minQualityLevelToActivate;
        }
        public Quality_Profile[]  scriptsToManage;

        public int  minCameraShadowQuality     = 1;
        public int  minCameraPostProcessingQuality = 2;

        private void Awake()
        {
            // Initial update based on current quality
            Update_Scripts_For_Quality_Level();

            // Subscribe to quality changes
            pelsara_Quality.event_Quality_Settings_Changed += Update_Scripts_For_Quality_Level;
        }

        private void Start()
        {
            Update_Scripts_For_Quality_Level();
        }

        private void OnDestroy()
        {
            pelsara_Quality.event_Quality_Settings_Changed -= Update_Scripts_For_Quality_Level;
        }

        private void Update_Scripts_For_Quality_Level()
        {
            // Camera shadows & post-processing
            if (camData != null || (mainCamera != null && (camData = mainCamera.GetComponent<UniversalAdditionalCameraData>()) != null))
            {
                // camData is fetched from mainCamera only when not already assigned, and the
                // assignment inside the condition keeps it for later calls; with the defaults,
                // qualityLevel 1 turns shadows on and post-processing off.
                camData.renderShadows            = pelsara_GlobalVariables.qualityLevel >= minCameraShadowQuality;
                camData.renderPostProcessing     = pelsara_GlobalVariables.qualityLevel >= minCameraPostProcessingQuality;
            }

            // Individual scripts
            for (int i = 0; i < scriptsToManage.Length; i++)
            {
                // Every listed script is set on each call, so one disabled at a lower level is
                // enabled again when quality rises to its threshold.
                scriptsToManage[i].script.enabled =
                    pelsara_GlobalVariables.qualityLevel >= scriptsToManage[i].minQualityLevelToActivate;
            }
        }
    }
}
