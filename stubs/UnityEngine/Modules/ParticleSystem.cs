// Stand-in for UnityEngine.ParticleSystem: no particles; the system keeps its play state (Play, Pause, Stop reach its child systems as in Unity).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private enum State { Stopped, Playing, Paused }
        /// <summary>
        /// Every system starts stopped here, while Unity plays one set to play on awake.
        /// </summary>
        private State state = State.Stopped;

        public bool isPlaying { get { return state == State.Playing; } }
        public bool isStopped { get { return state == State.Stopped; } }

        public void Play() { SetState(State.Playing); }
        public void Pause() { SetState(State.Paused); }
        public void Stop() { SetState(State.Stopped); }
        public void Clear() { }

        private void SetState(State value)
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.state = value;
        }
    }
}
