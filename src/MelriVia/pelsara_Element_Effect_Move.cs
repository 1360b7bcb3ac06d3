using UnityEngine;

namespace MelriVia
{
    //This class handles the effect of taking an object and having it move to a new place.
    //When shrinking it moves back the same distance and same time.
    //Can be changed later to be able to handle multiple directions and positions.
    //can also use a curve, but might not be neccesary.
    public class pelsara_Element_Effect_Move : pelsara_Element_Effect
    {

        public Vector3 newPosition = Vector3.up;

        public float timeToActovate = 0.5f;
        public float timeToEnd = 0.5f;

        private Vector3 startPosition;
        private Vector3 endPosition;

        private float currentTime;
        private float invStartTime;
        private float invEndTIme;

        protected override void Awake()
        {
            startPosition = mainTransform.localPosition;
            endPosition = startPosition + newPosition;

            invStartTime = 1f / timeToActovate;
            invEndTIme = 1f / timeToEnd;

            base.Awake();
        }

        //Checks to make sure the object is in its target location at all times,
        //as well as short circuits the effect if it is moved in editor.
        private void Update()
        {
            switch (currentState)
            {
                case Effect_State.Starting:
                    currentTime += pelsara_Time.deltaTimeRealTime;
                    mainTransform.localPosition = Vector3.Lerp(startPosition, endPosition, currentTime * invStartTime);
                    if (currentTime >= timeToActovate)
                    {
                        Set_Effect_To_Current_State(Effect_State.Active);
                    }
                    break;
                case Effect_State.Stopping:
                    currentTime += pelsara_Time.deltaTimeRealTime;
                    mainTransform.localPosition = Vector3.Lerp(endPosition, startPosition, currentTime * invEndTIme);
                    if (currentTime >= timeToEnd)
                    {
                        Set_Effect_To_Current_State(Effect_State.Stopped);
                    }
                    break;
            }
        }

        //Sets the effect to its end destination, used to short circuit effect.
        public override void Set_Effect_To_Current_State(Effect_State newState)
        {
            base.Set_Effect_To_Current_State(newState);

            currentState = newState;

            switch (newState)
            {
                case Effect_State.Active:
                    currentTime = timeToActovate;
                    mainTransform.localPosition = endPosition;
                    break;
                case Effect_State.Stopped:
                    currentTime = timeToEnd;
                    mainTransform.localPosition = startPosition;
                    break;
            }
        }

        //begins the transition, moving the effect to its current position and then making sure it is on the correct state.
        //This will then allow us to start the transition at a midpoint, but won't start it over unless the state is correct for it.
        public override void Start_Effect()
        {
            base.Start_Effect();

            switch (currentState)
            {
                case Effect_State.NotSet:
                case Effect_State.Stopped:
                    currentTime = 0;
                    currentState = Effect_State.Starting;
                    break;
                case Effect_State.Stopping:
                    currentTime = (1 - (currentTime * invEndTIme)) * timeToActovate;
                    currentState = Effect_State.Starting;
                    break;
            }
        }

        //ends the transition, making sure the correct state is activated to ensure the object is the same as it started.
        public override void End_Effect()
        {
            base.End_Effect();

            switch (currentState)
            {
                case Effect_State.NotSet:
                case Effect_State.Active:
                    currentTime = 0;
                    currentState = Effect_State.Stopping;
                    break;
                case Effect_State.Starting:
                    currentTime = (1 - (currentTime * invStartTime)) * timeToEnd;
                    currentState = Effect_State.Stopping;
                    break;
            }
        }

    }
}
