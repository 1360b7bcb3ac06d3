using UnityEngine;

namespace MelriVia
{
    //this class runs the effects placed in its effects list on its parent UI element.
    //effects must belong to the parent element. These can be any effects, including Growing, Moving and Particle. But more will be added during Dev.
    public class pelsara_Element_Effect_Handler : MonoBehaviour
    {
        //the list of effects stored on the handler. Runs through every effect with the proper stage code as activated.
        public pelsara_Element_Effect[] effects;

        //is true if the effect is currently trying to activate.
        [System.NonSerialized] public bool isActive;

        //used to track the status of the handler.
        private int status;

        //current stage of the handler, tells it which stage to run the effects at.
        private int currentStage;

        //the max stage of the handler, for the effects run in the handler.
        //can be used to infer if more stages are coming up.
        private int maxStage;

        //gets the max value of the effect stage codes on startup.
        private void Awake()
        {
            for (int i = 0; i < effects.Length; i++)
            {
                maxStage = maxStage < effects[i].stageToActivate ? effects[i].stageToActivate : maxStage;
            }
        }

        //private start effect, dealt with by the update loop to make sure the effects start and end at the correct times.
        private void Update()
        {
            bool currentStageDone = true;

            switch (status)
            {
                case 1:
                    for (int i = 0; i < effects.Length; i++)
                    {
                        if (effects[i].stageToActivate == currentStage)
                        {
                            switch (effects[i].Get_State())
                            {
                                case pelsara_Element_Effect.Effect_State.NotSet:
                                case pelsara_Element_Effect.Effect_State.Stopped:
                                case pelsara_Element_Effect.Effect_State.Stopping:
                                    effects[i].Start_Effect();
                                    currentStageDone = false;
                                    break;
                                case pelsara_Element_Effect.Effect_State.Starting:
                                    currentStageDone = false;
                                    break;
                            }
                        }
                    }

                    if (currentStageDone)
                    {
                        if (++currentStage > maxStage)
                        {
                            currentStage = 0;
                            status = 0;
                        }
                    }
                    break;

                case 2:
                    for (int i = 0; i < effects.Length; i++)
                    {
                        if (effects[i].stageToActivate == currentStage)
                        {
                            switch (effects[i].Get_State())
                            {
                                case pelsara_Element_Effect.Effect_State.NotSet:
                                case pelsara_Element_Effect.Effect_State.Active:
                                case pelsara_Element_Effect.Effect_State.Starting:
                                    effects[i].End_Effect();
                                    currentStageDone = false;
                                    break;
                                case pelsara_Element_Effect.Effect_State.Stopping:
                                    currentStageDone = false;
                                    break;
                            }
                        }
                    }

                    if (currentStageDone)
                    {
                        if (--currentStage < 0)
                        {
                            currentStage = 0;
                            status = 0;
                        }
                    }
                    break;
            }
        }

        //called externally to start the effects on this transition.
        //checks to ensure it isn't already prepping to start, redundant, but non-breaking.
        public virtual void Start_Effect()
        {
            isActive = true;

            if (status == 1)
            {
                return;
            }

            currentStage = status == 0 ? 0 : currentStage;
            status = 1;
        }

        //called externally to end the clips on this transition.
        //blocks it from running if it is already prepping to end.
        public virtual void End_Effect()
        {
            isActive = false;

            if (status == 2)
            {
                return;
            }

            currentStage = status == 0 ? maxStage : currentStage;
            status = 2;

        }

    }
}
