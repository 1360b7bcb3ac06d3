/*
 * Publishes per-frame timing as static fields: a gameplay delta that drops to zero while paused,
 * the real-time delta and its inverse, and fixed-step values with their inverses. Pausing works by
 * setting needToPauseGamePlay; Update reads it and clears it, so a pause lasts only while some
 * code keeps requesting it every frame.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_Time : MonoBehaviour
	{
        public static bool isGamePlayActiveAndNotPaused = false;
        public static bool needToPauseGamePlay = false;
        [System.NonSerialized]
        public static float deltaTimeGamePlay = 0.001f;
        [System.NonSerialized]
        public static float deltaTimeRealTime = 0.001f;
        [System.NonSerialized]
        public static float invDeltaTimeRealTime = 0.001f;
        [System.NonSerialized]
        public static float timeSinceLevelLoad = 0f;
        [System.NonSerialized]
        public static float realTimeSinceStartUp = 0f;
        [System.NonSerialized]
        public static float fixedDeltaTimeGamePlay = 0.001f;
        [System.NonSerialized]
        public static float invfixedDeltaTimeGamePlay = 999.99994f;
        [System.NonSerialized]
        public static float fixedUpdateTimeSqrdInverse = 0.00001f;

        void Update()
        {
            isGamePlayActiveAndNotPaused = !needToPauseGamePlay;
            needToPauseGamePlay = false;

            deltaTimeRealTime = Time.unscaledDeltaTime;
            // A zero delta gives an inverse of 0 instead of a division by zero.
            invDeltaTimeRealTime = deltaTimeRealTime != 0f ? 1f / deltaTimeRealTime : 0f;
            deltaTimeGamePlay = isGamePlayActiveAndNotPaused ? Time.deltaTime : 0f;
            timeSinceLevelLoad = Time.timeSinceLevelLoad;
            realTimeSinceStartUp = Time.realtimeSinceStartup;
        }

        public void FixedUpdate()
        {
            fixedDeltaTimeGamePlay = isGamePlayActiveAndNotPaused ? Time.fixedDeltaTime : 0f;
            // Uses the pause state from the latest Update. Paused steps give 0 for both inverses;
            // otherwise a 0.02 s step gives 50 and 2500.
            invfixedDeltaTimeGamePlay = fixedDeltaTimeGamePlay > 0f ? 1f / fixedDeltaTimeGamePlay : 0f;
            fixedUpdateTimeSqrdInverse = invfixedDeltaTimeGamePlay * invfixedDeltaTimeGamePlay;
        }
    }
}
