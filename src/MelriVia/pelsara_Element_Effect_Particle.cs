using UnityEngine;

namespace MelriVia
{
    //this class runs a particle effect for an UI element.
    //this is a class that needs to be relatively dynamic when it comes to the number of effect stats that are added.
    //as such, it needs a minimal set of variables and a large number of commands to utilize them.
    public class pelsara_Element_Effect_Particle : pelsara_Element_Effect
    {


        public ParticleSystem mainSystem;

        //used to check if the animation clips are already successfully playing.
        //this will run in the background and make sure the system do what it is intended to do.
        private void Update()
        {
            switch (currentState)
            {
                case Effect_State.Starting:
                    if (!mainSystem.isPlaying)
                    {
                        currentState = Effect_State.Active;
                    }
                    break;

                case Effect_State.Stopping:
                    if (mainSystem.isStopped)
                    {
                        currentState = Effect_State.Stopped;
                    }
                    break;
            }
        }

        //Sets up the particle system to do dat particles!
        public override void Set_Effect_To_Current_State(Effect_State newState)
        {
            base.Set_Effect_To_Current_State(newState);

            switch (newState)
            {
                case Effect_State.Active:
                    Start_Effect();
                    break;
                case Effect_State.Stopped:
                    End_Effect();
                    break;
            }
        }

        //used to get the effect handler to run the order to begin this effect.
        //checks to ensure it is not ending (will override end) and non-effective states.
        //only states allowed are starting and active (already starting / active).
        public override void Start_Effect()
        {
            base.Start_Effect();

            switch (currentState)
            {
                case Effect_State.NotSet:
                case Effect_State.Stopped:
                case Effect_State.Stopping:
                    currentState = Effect_State.Starting;

                    if (mainSystem.isPlaying)
                    {
                        mainSystem.Stop();
                    }
                    mainSystem.Play();
                    break;
            }
        }

        //does the same as the start effect, but checks to ensure that it will try to stop effects already runnign / ending properly.
        public override void End_Effect()
        {
            base.End_Effect();

            switch (currentState)
            {
                case Effect_State.NotSet:
                case Effect_State.Active:
                case Effect_State.Starting:
                    currentState = Effect_State.Stopping;

                    if (!mainSystem.isStopped)
                    {
                        mainSystem.Stop();
                    }
                    break;
            }
        }
    }
}
