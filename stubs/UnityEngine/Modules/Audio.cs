// Stand-in for UnityEngine's audio (AudioSource, AudioClip, AudioListener): no sound; a source plays for its clip's length of game time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int samples, frequency;

        public float length { get { return samples / (float)frequency; } }

        private AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0) { Debug.LogError("AudioClip.Create failed; channels must be > 0"); return null; }
            if (lengthSamples <= 0) { Debug.LogError("AudioClip.Create failed; lengthSamples must be > 0"); return null; }
            if (frequency <= 0) { Debug.LogError("AudioClip.Create failed; frequency must be > 0"); return null; }
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;

        private bool playing;
        private double endTime;

        // the mixer plays a frame behind the game's clock: a sound is still heard in the frame its time runs out
        public bool isPlaying { get { return playing && isActiveAndEnabled && (loop || Time.timeAsDouble < endTime + Time.deltaTime); } }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) { playing = false; return; }
            playing = true;
            endTime = pitch == 0f ? double.PositiveInfinity : Time.timeAsDouble + clip.length / Mathf.Abs(pitch);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
            else if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
        }

        public void Stop() { playing = false; }

        // A source comes alive stopped (a copy made by Instantiate does not keep playing) and starts when it plays on awake.
        internal override void EngineEnabled()
        {
            playing = false;
            if (playOnAwake && clip != null) Play();
        }
        internal override void EngineDisabled() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
