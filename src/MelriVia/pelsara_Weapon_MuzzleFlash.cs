using UnityEngine;
using MelriVia;

namespace MelriVia
{
    /// <summary>
    /// Muzzle flash controller, attach to muzzle flash object.
    /// </summary>
    public class pelsara_Weapon_MuzzleFlash : MonoBehaviour
    {
        //Variables:

        public float flashDuration = 0.0667f; //How long the flash lasts.
        public float baseScale = 1f; //The scale of the muzzle flash.
        public Renderer[] rendererList; //List of renderers to control.
        public Light muzzleFlashLight; //The flash flight.
        public Transform mainTransform; //The transform to scale up.
        public GameObject[] objectsToSetLayer;
        private bool lightActive = true;
        private bool coRoutineRunning = false;
        [System.NonSerialized] public float currentTime = 0f; //Time since flash start.

        [System.NonSerialized] public float initialAlpha;
        [System.NonSerialized] public float inverseFlashDuration;
        [System.NonSerialized] public Vector3 flashScale = Vector3.one;
        [System.NonSerialized] public Vector3 startingScale = new Vector3(0.001f, 0.001f, 0.001f);
        [System.NonSerialized] public float scale; //The original local scale of the transform.
        private Color mainColor;

        void Awake()
        {
          
            inverseFlashDuration = 1f / flashDuration;

            //Turn off renderers:
            for (byte i = 0; i < rendererList.Length; i++)
            {
                rendererList[i].enabled = false;
            }

            if (muzzleFlashLight != null)
                muzzleFlashLight.enabled = false;

            scale = mainTransform.localScale.x; //The original local scale of the transform.
        }

        public virtual void Update()
        {
            if(currentTime>0f){

                //Apply transforms & color:
                float scaledTime = currentTime * inverseFlashDuration;

                scaledTime = scaledTime <= 1f ? scaledTime * scale : scale;

                flashScale.x = scaledTime;
                flashScale.y = scaledTime;
                flashScale.z = scaledTime;
                mainTransform.localScale = flashScale;

                currentTime -= pelsara_Time.deltaTimeGamePlay;
                if (currentTime <= 0f)
                {
                    for (byte i = 0; i < rendererList.Length; i++)
                    {
                        rendererList[i].enabled = false;
                    }

                    if (muzzleFlashLight != null)
                        muzzleFlashLight.enabled = false;
                }
            }
        }

        /// <summary>
        /// Enables/disables the flash light.
        /// </summary>
        public void Set_Light_Status(bool isActive)
        {
            lightActive = isActive;
        }

        public virtual void Flash()
        {
            //Enable the renderers:
            for (byte i = 0; i < rendererList.Length; i++)
            {
                rendererList[i].enabled = true;
            }

            if (muzzleFlashLight != null)
                muzzleFlashLight.enabled = lightActive;

            mainTransform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f));
            currentTime = flashDuration;
            mainTransform.localScale = startingScale;
        }

        /// <summary>
        /// Hides the muzzle flash.
        /// </summary>
        public void Hide_Flash()
        {
            currentTime = 0f;
            for (byte i = 0; i < rendererList.Length; i++)
            {
                rendererList[i].enabled = false;
            }

            if (muzzleFlashLight != null)
                muzzleFlashLight.enabled = false;
        }

        public void Set_Layer(int newLayer)
        {
            for (byte i = 0; i < objectsToSetLayer.Length; i++)
            {
                objectsToSetLayer[i].layer = newLayer;
            }
        }
    }
}
