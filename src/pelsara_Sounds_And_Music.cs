/*
 * Plays short game sounds and one looping music track through Unity audio sources, reached through
 * the static instance set in Awake. Callers raise a play request on a sound item. Process_Sounds,
 * run from Update, plays pending requests once their cooldown has run out and cycles each item
 * through its list of clips. Music starts when settings first load. Its volume then moves toward a
 * shared target over time, with the delay and rate set by Set_Music_Target_Volume.
 * Fade_To_New_Track fades the volume to zero, after which Process_Sounds switches the clip and
 * fades back in to the music volume setting.
 */
using UnityEngine;

public class pelsara_Sounds_And_Music : MonoBehaviour
{
    /// <summary>
    /// Fixed at four sources; Play_Continual_Sound with type 1 indexes this array by
    /// continualSoundID.
    /// </summary>
    private AudioSource[] playersContinualSound = new AudioSource[4];

    private AudioSource[] playersSound = new AudioSource[4];
    public static pelsara_Sounds_And_Music instance;

    public sound_item[] sounds;

    public AudioSource _AudioSource;

    public AudioSource musicAudioSource;

    /// <summary>
    /// Per-track output scale, indexed by curMusicTrack in Alter_Music_Output_Level, so it needs an
    /// entry for every track that can be selected.
    /// </summary>
    public float[] musicVolumeAdjustments;

    /// <summary>
    /// Per-clip volume scale that Play_Special_Sound reads at the same index as the gameSounds
    /// clip.
    /// </summary>
    public float[] soundVolumeAdjustment;

    /// <summary>
    /// Indices into gameMusic that Change_Level_Music walks through in order, wrapping back to the
    /// start.
    /// </summary>
    public byte[] levelTracks;
    public AudioSource specialSound;
    private AudioSource[] continualSound;

    public AudioClip[] gameSounds;

    public AudioClip[] gameMusic;

    private bool musicStarted;

    /// <summary>
    /// fadeTime is reused for the fade-in after a track switch; adjustmentMultiplier is the music
    /// volume change per second during a ramp.
    /// </summary>
    private float fadeTime = 1f, adjustmentMultiplier = 1f;
    /// <summary>
    /// Set by Fade_To_New_Track and consumed by Process_Sounds once the fade-out has reached its
    /// target.
    /// </summary>
    private bool fadingToNewTrack;
    private byte curMusicTrack;
    private byte fadeToTrack;
    private byte curLevelTrack;
    private byte numLevelTracks;

    #region Music

    /// <summary>
    /// Seconds left before a pending music volume ramp starts stepping; Process_Sounds counts it
    /// down.
    /// </summary>
    private float musicAdjustDelayTime;

    #endregion

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Cached once here, so a levelTracks array changed after Start still wraps at the old
        // length.
        numLevelTracks = (byte)levelTracks.Length;
        pelsara_Main_Game.instance.cb_SettingsLoaded += Settings_Loaded;

        if (pelsara_GlobalVariables.NUM_CONTINUAL_SOUNDS > 0)
        {
            continualSound = new AudioSource[pelsara_GlobalVariables.NUM_CONTINUAL_SOUNDS];
        }

        // Replaces the sounds array with a new one whose items all start at default values: zero
        // timers, zero random factor and a null soundName list.
        if (pelsara_GlobalVariables.NUM_SOUND_ITEMS > 0)
        {
            sounds = new sound_item[pelsara_GlobalVariables.NUM_SOUND_ITEMS];
        }

        //stops music from stoppingin the main menu
        musicAudioSource.ignoreListenerPause = true;
        // With ignoreListenerVolume set, the AudioListener.volume written by Set_Sound_Volume does
        // not scale the music, which is controlled only through musicAudioSource.volume.
        musicAudioSource.ignoreListenerVolume = true;
    }

    private void Update()
    {
        Process_Sounds();
    }

    private void OnDestroy()
    {
        pelsara_Main_Game.instance.cb_SettingsLoaded -= Settings_Loaded;
    }

    public void Settings_Loaded()
    {
        // Guard so that later settings loads do not restart the music from track 0.
        if (!musicStarted)
        {
            musicStarted = true; //music has started 

            Set_Music_Track(0);
            Set_Music_Status(true, pelsara_GlobalVariables.volumeMusic);
            Set_Sound_Volume();
        }
    }

    public void Game_Game_Play_Sound_To_Player_Controller(byte soundID, byte playerIndex)
    {
        // A request is accepted only when the item's cooldown has expired. randomFactor 0 means
        // always; otherwise Random.value must not exceed it, so 0.25 passes about a quarter of the
        // time.
        if (sounds[soundID].timer <= 0)
        {
            if (sounds[soundID].randomFactor == 0 || Random.value <= sounds[soundID].randomFactor)
            {
                sounds[soundID].needToPlay = true;
                sounds[soundID].playerIndex = playerIndex;
            }
        }
    }

    public void Game_Game_Play_Sound(byte soundID)
    {
        if (sounds[soundID].timer <= 0)
        {
            if (sounds[soundID].randomFactor == 0 || Random.value <= sounds[soundID].randomFactor)
            {
                sounds[soundID].needToPlay = true;
            }
        }
    }

    /// <summary>
    /// Same gate as above, but this also picks which clip in the item's list plays next;
    /// Process_Sounds advances from that index afterwards.
    /// </summary>
    public void Play_Sound_By_Index(byte soundID, byte soundIndex)
    {
        if (sounds[soundID].timer <= 0)
        {
            if (sounds[soundID].randomFactor == 0 || Random.value <= sounds[soundID].randomFactor)
            {
                sounds[soundID].needToPlay = true;
                sounds[soundID].curSound = soundIndex;
            }
        }
    }

    /// <summary>
    /// Applies only the cooldown check and skips the random gate.
    /// </summary>
    public void Play_Sound_Ignore_Random(byte soundID)
    {
        if (sounds[soundID].timer <= 0)
        {
            sounds[soundID].needToPlay = true;
        }
    }

    public void Process_Sounds()
    {
        float Diff;

        // Pending requests are read on the next pass through this loop, which runs once per frame
        // from Update.
        for (ushort i = 0; i < pelsara_GlobalVariables.NUM_SOUND_ITEMS; i++)
        {
            if (sounds[i].timer > 0)
                sounds[i].timer -= Time.deltaTime;

            if (sounds[i].needToPlay && sounds[i].timer <= 0)
            {
                if (pelsara_GlobalVariables.soundEnabled)
                {
                    // The item's soundName holds gameSounds indices and curSound picks one. When
                    // sound is disabled nothing plays, but the clip index still advances and the
                    // cooldown still restarts.
                    _AudioSource.PlayOneShot(gameSounds[sounds[i].soundName[sounds[i].curSound]],
                        sounds[i].volumeScale);
                }

                // Cycles through the item's clips: with numSounds 3, curSound 2 becomes 3, which
                // wraps to 0.
                if (++sounds[i].curSound >= sounds[i].numSounds)
                {
                    sounds[i].curSound = 0;
                }

                sounds[i].timer = sounds[i].repeatTime;
            }

            // Requests are cleared every frame whether or not they played, so a request never
            // carries over to a later frame.
            sounds[i].needToPlay = false;
        }

        if (pelsara_GlobalVariables.currentMusicVolume != pelsara_GlobalVariables.targetMusicVolume)
        {
            if (musicAdjustDelayTime <= 0)
            {
                // Steps toward the target by rate times frame time and snaps to it when within one
                // step. Current 1, target 0, rate 0.5 per second and deltaTime 0.02 give 0.01 per
                // frame, reaching 0 after 100 frames, about 2 seconds.
                Diff = Mathf.Abs(pelsara_GlobalVariables.targetMusicVolume - pelsara_GlobalVariables.currentMusicVolume);
                float adjust = adjustmentMultiplier * pelsara_GlobalVariables.deltaTime;

                if (Diff > adjust)
                {
                    pelsara_GlobalVariables.currentMusicVolume += Mathf.Sign(
                                                                  pelsara_GlobalVariables.targetMusicVolume -
                                                                  pelsara_GlobalVariables.currentMusicVolume) *
                                                              adjust;
                }
                else
                {
                    pelsara_GlobalVariables.currentMusicVolume = pelsara_GlobalVariables.targetMusicVolume;
                }

                //adjust the volumne to the new level
                Alter_Music_Output_Level(pelsara_GlobalVariables.currentMusicVolume);
            }
            else
            {
                musicAdjustDelayTime -= pelsara_GlobalVariables.deltaTime;
            }
        }
        else if (fadingToNewTrack)
        {
            // Reached only once the volume equals its target, so the clip switch waits for the
            // fade-out to finish. Playback restarts at the current volume, normally 0, and then
            // ramps up to the music volume setting over fadeTime.
            Set_Music_Track(fadeToTrack); //set track
            Set_Music_Status(true, pelsara_GlobalVariables.currentMusicVolume); //now start playing current music track
            Set_Music_Target_Volume(pelsara_GlobalVariables.volumeMusic, 0, fadeTime); //start to make track louder again

            fadingToNewTrack = false;
        }
    }

    #region Sound

    //play continual sound
    public void Play_Continual_Sound(ushort soundID, byte continualSoundID, byte type)
    {
        // Uses the item's current clip without advancing curSound; type values other than 0 and 1
        // do nothing.
        if (pelsara_GlobalVariables.soundEnabled)
        {
            switch (type)
            {
                case 0:
                    continualSound[continualSoundID].clip = gameSounds[
                        sounds[soundID].soundName[sounds[soundID].curSound]];
                    continualSound[continualSoundID].Play();
                    break;
                case 1:
                    playersContinualSound[continualSoundID].clip =
                        gameSounds[sounds[soundID].soundName[sounds[soundID].curSound]];
                    playersContinualSound[continualSoundID].Play();
                    break;
            }
        }
    }

    //reset sounds so they don't play constantly when coming back from pause menu
    public void Reset_Sounds()
    {
        // Clearing the timers as well as the requests lets every sound play again at once.
        for (ushort i = 0; i < pelsara_GlobalVariables.NUM_SOUND_ITEMS; i++)
        {
            sounds[i].needToPlay = false;
            sounds[i].timer = 0;
        }
    }

    #endregion

    //turn music on or off
    public void Set_Music_Status(bool status, float volume)
    {
        if (status)
        {
            //start music
            musicAudioSource.Stop();
            // Always reloads the clip for curMusicTrack and restarts it from the beginning, even
            // when that track was already playing.
            musicAudioSource.clip = gameMusic[curMusicTrack];
            musicAudioSource.loop = true;
            musicAudioSource.Play();
            pelsara_GlobalVariables.soundMusicEnabled = true;

            // Setting the target and then applying the same volume makes current equal target, so
            // no ramp is left running.
            pelsara_GlobalVariables.targetMusicVolume = volume;
            musicAdjustDelayTime = 0f;
            Alter_Music_Output_Level(volume);
        }
        else
        {
            //stop music
            fadingToNewTrack = false; //stop any fade to new track
            // Snapping current to target stops Process_Sounds from continuing a ramp while the
            // music is off.
            pelsara_GlobalVariables.currentMusicVolume = pelsara_GlobalVariables.targetMusicVolume;
            musicAudioSource.Stop();
            pelsara_GlobalVariables.soundMusicEnabled = false;
        }
    }

    //set a new music track
    public void Set_Music_Track(byte trackID)
    {
        // Only records the index. The clip changes on the next Set_Music_Status(true), while
        // Alter_Music_Output_Level uses the new per-track scale at once.
        curMusicTrack = trackID;
    }

    public void Stop_Music()
    {
        //stop current music
        musicAudioSource.Stop();
        // Leaves soundMusicEnabled and the target volume unchanged.
        musicAdjustDelayTime = 0;
    }

    public void Alter_Music_Output_Level(float value)
    {
        pelsara_GlobalVariables.currentMusicVolume = value;
        // The shared current volume stays unscaled; the source gets it multiplied by the track and
        // global adjustments, for example 0.8 times 0.5 times 1 gives 0.4.
        musicAudioSource.volume = value * musicVolumeAdjustments[curMusicTrack] *
                                  pelsara_GlobalVariables.globalVolumeAdjustment;
    }

    //alter the music output level
    public void Set_Music_Target_Volume(float value, float delayInSeconds, float timePeriod)
    {
        pelsara_GlobalVariables.targetMusicVolume = value;
        // A zero period applies the target at once instead of dividing by zero below.
        if (timePeriod == 0)
        {
            Alter_Music_Output_Level(pelsara_GlobalVariables.targetMusicVolume);
            return;
        }

        musicAdjustDelayTime = delayInSeconds;
        // The rate is fixed from the distance at call time, so the ramp lasts timePeriod seconds
        // after the delay: from 0.2 to 0.8 over 3 seconds gives 0.2 per second.
        adjustmentMultiplier = Mathf.Abs(pelsara_GlobalVariables.targetMusicVolume -
                                         pelsara_GlobalVariables.currentMusicVolume) / timePeriod;
    }

    public byte Get_Sound_Index(string soundName)
    {
        // Case-insensitive match on clip names. The first match wins, and an unknown name returns
        // 0, the same result as a match on the first clip.
        for (var i = 0; i < gameSounds.Length; i++)
        {
            if (string.Compare(gameSounds[i].name, soundName, true) == 0)
            {
                return (byte)i;
            }
        }

        return 0;
    }

    public void Fade_To_New_Track(byte newTrack, float fadeOutTime)
    {
        // Compares with the track currently set, not with the one a fade in progress is heading
        // to.
        if (newTrack == curMusicTrack)
        {
            return;
        }

        fadeTime = fadeOutTime;
        fadeToTrack = newTrack;
        Set_Music_Target_Volume(0, 0, fadeTime); //make track fade out
        fadingToNewTrack = true;
    }

    public void Change_Level_Music(float fadeTime)
    {
        // The level track index advances even when Fade_To_New_Track returns early because that
        // track is already set; with three level tracks, index 2 wraps to 0.
        Fade_To_New_Track(levelTracks[curLevelTrack], fadeTime);

        if (++curLevelTrack >= numLevelTracks)
        {
            curLevelTrack = 0;
        }
    }

    #region Volume

    public void Set_Sound_Volume()
    {
        // The listener volume scales the sound effects but not the music source, which ignores
        // listener volume.
        AudioListener.volume = pelsara_GlobalVariables.volumeSound * pelsara_GlobalVariables.globalVolumeAdjustment;
    }

    public void Play_Special_Sound(int soundID)
    {
        if (specialSound.isPlaying)
        {
            specialSound.Stop();
        }

        // If the source reports that it is playing, it is stopped first; the volume scale comes
        // from soundVolumeAdjustment at the same index as the clip.
        specialSound.PlayOneShot(gameSounds[soundID], soundVolumeAdjustment[soundID]);
    }

    public void Play_Game_Sound(int soundID, bool muteMusic)
    {
    }

    #endregion

    #region Structs

    /// <summary>
    /// One sound effect entry. soundName lists gameSounds indices played in turn up to numSounds,
    /// timer is the remaining cooldown and is reset to repeatTime after each play, randomFactor
    /// gates requests, and volumeScale is passed to PlayOneShot.
    /// </summary>
    public struct sound_item
    {
        public byte priority;
        public byte numSounds;
        public byte curSound;
        public byte playerIndex;
        public bool needToPlay;
        public bool playerSound;
        public long category;
        public float timer;
        public float repeatTime;
        public float randomFactor;
        public float volumeScale;

        public byte[] soundName;
    }

    #endregion
}
