/*
 * Breaks a model into separate physics pieces. For each index of mainRendererList, Explode
 * detaches the piece, turns its rigidbody dynamic with the given starting velocity, a per-piece
 * force and a random spin, shows it and enables its collider, then schedules its GameObject for
 * destruction after its own delay.
 */
using UnityEngine;


namespace MelriVia
{
    public class pelsara_Effect_Exploding_Model : MonoBehaviour
    {

        public float explosiveForce = 2f;
        public float explosiveTorque = 5f;

        public Renderer[] mainRendererList;
        public Transform explosionPoint;
        public Rigidbody[] rbs;
        public Vector3[] forces;
        public Transform[] transforms;
        public GameObject[] gos;
        public float[] rndTime;
        public Collider[] colliders;

        public void Explode(Vector3 baseVelocity)
        {
            // Every parallel array is read at the same index, so each must hold at least
            // mainRendererList.Length entries.
            for (int i = 0; i < mainRendererList.Length; i++)
            {
                transforms[i].parent = null;
                rbs[i].isKinematic = false;
                rbs[i].detectCollisions = true;

                rbs[i].velocity = baseVelocity;
                rbs[i].AddForce(forces[i]);
                // The spin axis is a random unit vector, scaled by a random magnitude from 0 to
                // explosiveTorque.
                rbs[i].AddTorque(Random.onUnitSphere * Random.Range(0, explosiveTorque));

                mainRendererList[i].enabled = true;
                colliders[i].enabled = true;

                Destroy(gos[i], rndTime[i]);
            }
        }
    }
}
