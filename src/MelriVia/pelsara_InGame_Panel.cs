/*
 * Keeps the state of a world-space text panel. Awake records the root transform's starting local
 * position and height, and the public methods set flags for enabling the panel and for forcing it
 * on or off.
 */
using TMPro;
using UnityEngine;

namespace MelriVia
{
    public class pelsara_InGame_Panel : MonoBehaviour
    {
        /// <summary>
        /// Show_Panel and Hide_Panel write the flag on this referenced instance, which need not be
        /// the component they are called on.
        /// </summary>
        public pelsara_InGame_Panel thisScript;
        public TextMeshPro mainText;
        public float panelScaling = .4f;
        public Transform nametagRootObjectTransform;
        public Transform anchorTransform;

        protected bool isEnabled = true;

        /// <summary>
        /// Not serialized, so Unity does not save the value and it starts false each run.
        /// </summary>
        [System.NonSerialized]
        public bool panelIsVisible;
        protected bool forceOn, forceOff;
        protected float distanceToCameraSqr;

        protected float startingHeightY;
        protected Vector3 startingPosition;

        protected virtual void Awake()
        {
            startingPosition = nametagRootObjectTransform.localPosition;
            startingHeightY = startingPosition.y;
        }

        public virtual void Show_Panel()
        {
            thisScript.isEnabled = true;
        }

        public virtual void Hide_Panel()
        {
            thisScript.isEnabled = false;
        }

        public virtual void Set_Force_On(bool isOn)
        {
            forceOn = isOn;
        }

        public virtual void Set_Force_Off(bool isOn)
        {
            forceOff = isOn;
        }
    }
}
