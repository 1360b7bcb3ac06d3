/*
 * Represents one sound emitter. It picks the next clip index from its pelsara_Data_Sound, raises a
 * global play event, and then copies the asset's distance range onto the AudioSource the handler
 * assigned. Stopping goes through the matching stop event, which is also raised on destroy. Voice
 * and background variants check global on/off switches, and a new voice either interrupts or
 * yields to the current one by priority.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Sound : MonoBehaviour
    {
        /// <summary>
        /// Playback record shared with the play handler; isPlaying reads its soundBeingPlayed and
        /// currentTime to tell whether this emitter still owns it.
        /// </summary>
        public class audio_player
        {
            public bool notLooping;
            public byte currentSoundIndex = 0;
            public AudioSource currentAudioSource;
            public Transform audioTransform;
            public Transform transformToFollow = null;
            public float currentTime;
            public pelsara_Sound soundBeingPlayed;
        }

        public static bool backgroundSoundsEnabled = true;
        public static bool characterVoiceEnabled = true;

        public Transform soundLocation;
        public pelsara_Data_Sound soundToPlay;

        public bool pauseWhenWindowOpen = true;

        [System.NonSerialized]
        public byte currentSoundIndex = 0;
        [System.NonSerialized]
        public bool stopOnDestroy = true;
        [System.NonSerialized]
        public AudioSource audioSourcePlayingSound;
        [System.NonSerialized]
        public audio_player audioPlayerPlayingSound;

        float maxDistanceSqr;
        

        public void Play()
        {
            Set_Sound_Index();

            // Without a subscriber nothing plays and the AudioSource is left alone; the next lines
            // read audioSourcePlayingSound, which the handler must have set.
            if (pelsara_Variables.event_Play_Sound != null)
            {
                pelsara_Variables.event_Play_Sound(this);
                audioSourcePlayingSound.minDistance = soundToPlay.minDistance;
                audioSourcePlayingSound.maxDistance = soundToPlay.maxDistance;
            }
        }

        public void Play_New_Sound_At_Position(pelsara_Data_Sound newSound, Vector3 locationToPlaySound)
        {
            soundToPlay = newSound;
            soundLocation.position = locationToPlaySound;
            Play();
        }

        public void Play_New_Sound(pelsara_Data_Sound newSound)
        {
            soundToPlay = newSound;
            Play();
        }

        public void Play_Background_Sound()
        {
            if (!backgroundSoundsEnabled)
            {
                return;
            }

            Play();
        }

        public void Play_Voice_Sound()
        {
            if (!characterVoiceEnabled)
            {
                return;
            }

            if (isPlaying())
            {
                Stop_Playing();
            }

            Play();
        }

        public void Play_New_Voice_Sound(pelsara_Data_Sound newSound)
        {
            if (!characterVoiceEnabled || newSound == null)
            {
                return;
            }

            if (isPlaying())
            {
                // Equal priority lets the new voice replace the current one.
                if (soundToPlay.priority > newSound.priority)
                {
                    //abort operation, current voice currently being played is more important than the new voice request
                    return;
                }
                else
                {
                    Stop_Playing();
                }
            }
            
            soundToPlay = newSound;
            Play();
        }

        /// <summary>
        /// Plays the current index again without advancing it.
        /// </summary>
        public void RePlaySameSound()
        {
            if (pelsara_Variables.event_Play_Sound != null)
            {
                pelsara_Variables.event_Play_Sound(this);
                audioSourcePlayingSound.minDistance = soundToPlay.minDistance;
                audioSourcePlayingSound.maxDistance = soundToPlay.maxDistance;
            }
        }

        public void Set_Sound_Index()
        {
            byte previousSoundIndex = currentSoundIndex;
            // Sequential mode steps forward and wraps, so with 3 clips index 2 becomes 0; random
            // mode picks any index from 0 to Length - 1.
            currentSoundIndex = !soundToPlay.playRandomOrder ? ++currentSoundIndex < soundToPlay.mainClips.Length ? currentSoundIndex : (byte)0 : currentSoundIndex = (byte)UnityEngine.Random.Range(0, soundToPlay.mainClips.Length);

            // A repeated index is pushed to the next one, so with 3 clips a random pick of 1 after
            // 1 becomes 2; with a single clip the index stays 0.
            if (currentSoundIndex == previousSoundIndex && !soundToPlay.allowRepeats)
            {
                currentSoundIndex = ++currentSoundIndex < soundToPlay.mainClips.Length ? currentSoundIndex : (byte)0;
            }
        }
              
        void OnDestroy()
        {
            if (stopOnDestroy && pelsara_Variables.event_Stop_Sound != null)
            {
                pelsara_Variables.event_Stop_Sound(this);
            }
        }

        public void Stop_Playing()
        {
            if (pelsara_Variables.event_Stop_Sound != null)
            {
                pelsara_Variables.event_Stop_Sound(this);
            }
        }

        public bool isPlaying()
        {
            // A player reused by another emitter, or one whose time has run out, counts as not
            // playing.
            return audioPlayerPlayingSound != null && audioPlayerPlayingSound.soundBeingPlayed == this && audioPlayerPlayingSound.currentTime > 0f;
        }
    }
}
