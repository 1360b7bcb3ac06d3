/*
 * Moves one explosion effect to the given pose, plays a random clip at volumeAdjustment, and
 * restarts each particle system.
 */
using UnityEngine;

public class pelsara_BombParticles : MonoBehaviour
{
    public ParticleSystem[] particles;
    public Transform mainTransform;
    public AudioSource mainAudio;
    public AudioClip[] clips;
    public float volumeAdjustment = 1f;

    private byte numParticles;

	void Awake ()
	{
        numParticles = (byte)particles.Length;
	}
	
    public void Play_Particles(Vector3 pos, Quaternion rot)
    {
        // The integer Random.Range excludes its upper bound, so any clip index can be chosen.
        mainAudio.PlayOneShot(clips[Random.Range(0, clips.Length)], volumeAdjustment);
        mainTransform.position = pos;
        mainTransform.rotation = rot;

        for (byte i = 0; i < numParticles; ++i)
            particles[i].Play();
    }
}
