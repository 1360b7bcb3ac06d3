using UnityEngine;

namespace MelriVia
{

    //this class handles the effect of taking the object and making it larger and then shrinking it back down.
    //shrink can be declared.
    //can also use curve, but might not be neccessary.
    public class pelsara_Element_Effect_Expand : pelsara_Element_Effect
    {

        public Vector3 expandedScale = new Vector3(1.2f, 1.2f, 1.2f);

        public float timeToActovate = 0.5f;
        public float timeToEnd = 0.5f;

        private Vector3 baseScale;

        private float currentTime;
        private float invStartTime;
        private float invEndTIme;

        protected override void Awake()
        {
            baseScale = mainTransform.localScale;

            invStartTime = 1f / timeToActovate;
            invEndTIme = 1f / timeToEnd;

            base.Awake();
        }

        //makes sure the object is at its expanded state at all times.
        //allows the object to revert back if it is changed out of editor.
        private void Update()
        {

            switch (currentState)
            {
                case Effect_State.Starting:
                    currentTime += pelsara_Time.deltaTimeRealTime;
                    mainTransform.localScale = Vector3.Lerp(baseScale, expandedScale, currentTime * invStartTime);
                    if (currentTime >= timeToActovate)
                    {
                        Set_Effect_To_Current_State(Effect_State.Active);
                    }
                    break;
                case Effect_State.Stopping:
                    currentTime += pelsara_Time.deltaTimeRealTime;
                    mainTransform.localScale = Vector3.Lerp(expandedScale, baseScale, currentTime * invEndTIme);
                    if (currentTime >= timeToEnd)
                    {
                        Set_Effect_To_Current_State(Effect_State.Stopped);
                    }
                    break;
            }
        }

        //sets the effect state and makes sure it is at the endpoints.
        public override void Set_Effect_To_Current_State(Effect_State newState)
        {
            base.Set_Effect_To_Current_State(newState);

            currentState = newState;

            switch (newState)
            {
                case Effect_State.Active:
                    currentTime = timeToActovate;
                    mainTransform.localScale = expandedScale;
                    break;
                case Effect_State.Stopped:
                    currentTime = timeToEnd;
                    mainTransform.localScale = baseScale;
                    break;
            }
        }

        //starts the effect transition. skips to the correct time and makes sure the state is correct.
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

        //ends the effect currentTime and makes sure the state is correct for it.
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
