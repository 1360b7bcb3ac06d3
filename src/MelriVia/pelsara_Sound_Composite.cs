/*
 * Sequences an optional start sound, a repeating loop sound and an optional end sound, driven each
 * frame by Update while the component is enabled. Play_For_Seconds or Play_Until_Stopped picks the
 * mode and starts the sequence. Each clip's countdown is seeded from its player's currentTime and
 * reduced by gameplay delta time; when it reaches zero, the loop is replayed or the ending runs.
 * Sound_Ending and Stop_All_Sounds both disable the component, which halts Update and makes
 * OnDestroy skip the end sound.
 */
using UnityEngine;


namespace MelriVia
{
    public class pelsara_Sound_Composite : MonoBehaviour
    {
        /// <summary>
        /// Chooses how Update decides when the loop should stop.
        /// </summary>
        public enum play_mode : int { playForSeconds, playUntilStopped }
        public pelsara_Sound soundStart;
        public pelsara_Sound soundLoop;
        public pelsara_Sound soundEnd;
        public bool playEndSoundOnDestroy = true;

        bool stopSound;
        play_mode mode;
        /// <summary>
        /// Countdown for the clip now playing; at zero, Update either replays the loop or ends the
        /// sequence.
        /// </summary>
        float currentSoundDuration;
        /// <summary>
        /// Remaining requested play time, read only in playForSeconds mode.
        /// </summary>
        float duration;

        void Update()
        {
            switch (mode)
            {
                // Duration is checked only at clip boundaries, so the sequence runs on to the end
                // of the current loop. With time 5 and a 2-second loop, the loop restarts at 2 and
                // 4, and the ending plays at 6.
                case play_mode.playForSeconds:
                    duration -= pelsara_Time.deltaTimeGamePlay;
                    currentSoundDuration -= pelsara_Time.deltaTimeGamePlay;

                    if (currentSoundDuration <= 0f)
                    {
                        if (duration > 0f)
                        {
                            Play_Next_Loop();
                        }
                        else
                        {
                            Sound_Ending();
                        }
                    }
                    break;

                // stopSound is checked every frame here, so End_Sound ends this mode on the next
                // Update without waiting for the clip to finish.
                case play_mode.playUntilStopped:
                    currentSoundDuration -= pelsara_Time.deltaTimeGamePlay;

                    if (stopSound)
                    {
                        stopSound = false;
                        Sound_Ending();
                    }
                    else
                    {
                        if (currentSoundDuration <= 0f)
                        {
                            Play_Next_Loop();
                        }
                    }
                    break;
            }
        }

        void OnDestroy()
        {
            // Sound_Ending disables the component, so this plays the end sound only if the
            // sequence was still running.
            if (enabled && playEndSoundOnDestroy)
            {
                Sound_Ending();
            }
        }

        public void Play_Until_Stopped()
        {
            mode = play_mode.playUntilStopped;
            Beging_Sound_Sequence();
        }

        public void Play_For_Seconds(float time)
        {
            mode = play_mode.playForSeconds;
            duration = time;
            Beging_Sound_Sequence();
        }

        /// <summary>
        /// playForSeconds mode ignores stopSound; zeroing duration makes the ending start when the
        /// current clip's countdown runs out.
        /// </summary>
        public void End_Sound()
        {
            duration = 0f;
            stopSound = true;
        }

        void Beging_Sound_Sequence()
        {
            // Enabling resumes Update, which Sound_Ending and Stop_All_Sounds switch off.
            enabled = true;
            stopSound = false;

            if (soundLoop != null)
            {
                soundLoop.Set_Sound_Index();
            }

            // Without a start sound the loop begins at once; without a loop either, the sequence
            // goes straight to the ending.
            if (soundStart != null)
            {
                soundStart.Play();
                currentSoundDuration = soundStart.audioPlayerPlayingSound.currentTime;
            }
            else
            {
                Play_Sound_Looping();
            }
        }

        void Play_Sound_Looping()
        {
            if (soundLoop != null)
            {
                Play_Next_Loop();
            }
            else
            {
                Sound_Ending();
            }
        }

        void Play_Next_Loop()
        {
            soundLoop.RePlaySameSound();
            currentSoundDuration = soundLoop.audioPlayerPlayingSound.currentTime;
        }


        void Sound_Ending()
        {
            if (soundStart != null)
            {
                soundStart.Stop_Playing();
            }

            if (soundLoop != null)
            {
                soundLoop.Stop_Playing();
            }

            if (soundEnd != null)
            {
                soundEnd.stopOnDestroy = false;
                soundEnd.Play();
            }

            enabled = false;
        }

        /// <summary>
        /// Unlike Sound_Ending, this also stops the end sound and plays nothing, silencing the
        /// whole sequence at once.
        /// </summary>
        public void Stop_All_Sounds()
        {
            if (soundStart != null)
            {
                soundStart.Stop_Playing();
            }

            if (soundLoop != null)
            {
                soundLoop.Stop_Playing();
            }

            if (soundEnd != null)
            {
                soundEnd.Stop_Playing();
            }

            enabled = false;
        }
    }
}
