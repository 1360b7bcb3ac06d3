using UnityEngine;

namespace MelriVia
{
    //this class calls methods used in all effects for UI elements. This includes holograms and other objects that need effects. 
    //these methods are set as virtual because they are called by the handler class in a slightly different way.
    //this is used by the effect handler class.
    public class pelsara_Element_Effect : MonoBehaviour
    {
        public enum Effect_State { NotSet, Active, Stopped, Starting, Stopping }

        public Effect_State startingState = Effect_State.Stopped;

        public Transform mainTransform;
        public pelsara_Element_Effect_Handler mainHandler;

        public int stageToActivate;

        protected Effect_State currentState;

        protected virtual void Awake()
        {
            Set_Effect_To_Current_State(startingState);
        }

        //used to start the effect, this can be called in another script, and does not need to be called by the handler.
        public virtual void Start_Effect() { }

        //used to turn off the effect, this can be called in another script, and does not need to be called by the handler.
        public virtual void End_Effect() { }

        //sets the effect to its transition value. Can be called manually to force the effect into a certain state (reset)
        //or is called when a specific transition (start or end).
        public virtual void Set_Effect_To_Current_State(Effect_State newState) { }

        public Effect_State Get_State()
        {
            return currentState;
        }

    }
}
