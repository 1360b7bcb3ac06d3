/*
 * Plays the whiz clips one per call through an audio source, in a fixed rotation that returns to
 * the first clip after the last.
 */
using UnityEngine;

public class pelsara_Weapon_BulletWhiz : MonoBehaviour
{
    public AudioSource mainAudio;
    public AudioClip[] whizSounds;
    public float volumeAdjustment = 1.5f;
    private byte numSounds;
    private byte curSound;

    private void Awake()
    {
        this.numSounds = (byte)this.whizSounds.Length;
    }

    public void Bullet_Whiz()
    {
        this.mainAudio.PlayOneShot(this.whizSounds[(int)this.curSound], this.volumeAdjustment);
        byte b = (byte)(this.curSound + 1);
        this.curSound = b;
        // Wraps the index so clips repeat in order, e.g. three clips play 0, 1, 2, 0.
        if (b >= this.numSounds)
        {
            this.curSound = 0;
        }
    }
}
