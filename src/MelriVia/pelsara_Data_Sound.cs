/*
 * Holds the settings of one sound as an asset: clip order, repeat rule, 3D distance range, loop
 * and category flags, and per-clip arrays that line up by index with mainClips.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Data_Sound : ScriptableObject
    {
        public bool playRandomOrder = true;
        public bool is3DSound = true;
        /// <summary>
        /// When a voice is already playing, pelsara_Sound drops a new voice whose priority is lower
        /// than the playing one.
        /// </summary>
        public byte priority;

        public int spatializerGain = 1;
        public float intensity = 0.5f;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        public bool isLooping = false;
        public bool allowRepeats = false;
        public bool playOnController = false;
        public bool isBackgroundSound = false;
        public bool isVoice = false;

        public float[] mainClipsVolumes;
        public float[] clipLength;
        public AnimationCurve[] mainClipsLoudness;        
        public AudioClip[] mainClips;
    }
}
