/*
 * Simulates a spent casing flying out of a weapon. The rigidbody is kept kinematic with gravity
 * off, and the casing is moved by hand each fixed step under a 9.8 downward pull while it spins.
 * Awake hides it, and Set_Velocity shows it and starts a countdown of duration seconds. When the
 * countdown runs out, Hide_Shell hides it again and plays one random clip. PELSARA_Fixed_Update is
 * not a Unity message, so it runs only when something else calls it.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Ejected_Shell : MonoBehaviour
    {
        public Rigidbody mainRB;
        public Transform mainTransform;
        public Renderer mainRenderer;
        public Collider[] mainColliders;

        public AudioSource mainAudio;
        public AudioClip[] mainSounds;

        public float duration = 10;        
        [System.NonSerialized]
        public Vector3 shellVelocity = Vector3.zero;                
        [System.NonSerialized]
        public Vector3 angularRotation = Vector3.zero;

        [System.NonSerialized]
        public float currentTime;

        public virtual void Awake()
        {
            if (mainRB != null)
            {
                mainRB.isKinematic = true;
                mainRB.useGravity = false;
            }

            if (mainRenderer != null)
            {
                mainRenderer.enabled = false;
            }

            Set_Prefab_Status(false);
        }

        public virtual void PELSARA_Fixed_Update()
        {
            // A zero or negative timer means the shell is idle, so an idle shell is neither moved
            // nor hidden again.
            if (currentTime > 0)
            {
                // Velocity is updated before position, so each step moves with the new speed; with
                // a 0.02 step the casing gains 0.196 downward speed per step.
                shellVelocity += Vector3.down * 9.8f * pelsara_Time.fixedDeltaTimeGamePlay;

                mainTransform.position += shellVelocity * pelsara_Time.fixedDeltaTimeGamePlay;
                mainTransform.Rotate(angularRotation * pelsara_Time.fixedDeltaTimeGamePlay);

                currentTime -= pelsara_Time.fixedDeltaTimeGamePlay;

                if (currentTime <= 0)
                    Hide_Shell();
            }
        }

        public virtual void Set_Velocity(Vector3 velocity, Vector3 angularVelocity)
        {
            currentTime = duration;
            mainRenderer.enabled = true;
            shellVelocity = velocity;
            angularRotation = angularVelocity;
            Set_Prefab_Status(true);
        }

        public virtual void Hide_Shell()
        {
            Set_Prefab_Status(false);
            // Random.Range with ints leaves out the upper bound, so the index stays between 0 and
            // Length minus one.
            if(mainSounds.Length != 0)
                mainAudio.PlayOneShot(mainSounds[Random.Range(0, mainSounds.Length)]);
        }

        public virtual void Set_Prefab_Status(bool isEnabled)
        {
            int counter = 0;

            for (; counter < mainColliders.Length; counter++)
            {
                mainColliders[counter].enabled = isEnabled;
            }

            if (mainRenderer != null)
                mainRenderer.enabled = isEnabled;
        }
    }
}
