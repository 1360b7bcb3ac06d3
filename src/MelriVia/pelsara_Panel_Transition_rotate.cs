using UnityEngine;

namespace MelriVia
{
    //this class handles a rotation effect for the panel.
    //rotates the panel from one rotation to the next using Euler rotations, so these panels will need to utilize limited rotation per axis or will get janky.
    public class pelsara_Panel_Transition_rotate : pelsara_Panel_Transition
    {

        //used to lerp Euler rotations to allow for easier rotation in scene and editor based on the UI's needs.
        public Vector3 endRotation;
        private Vector3 startRotation;

        //the init for this panel. Basically, do the standard tasks for setting up the panel, then record its starting rotation.
        protected override void Awake()
        {
            base.Awake();

            startRotation = mainTransform.localEulerAngles;
        }

        //lerp from the hidden Euler rotations to the visible rotations, then set it to the visible state.
        protected override void Run_Show_Transition()
        {
            currentTime += speedOpen * pelsara_Time.deltaTimeGamePlay;
            currentTime = currentTime > 1 ? 1 : currentTime;

            mainTransform.localEulerAngles = Vector3.Lerp(endRotation, startRotation, currentTime);

            if (currentTime >= 1)
            {
                mainTransform.localEulerAngles = startRotation;
                if (on_Transition_Complete != null)
                {
                    on_Transition_Complete.Invoke(true);
                }
                currentStatus = Transition_Status.Visible;
            }
        }

        //lerp from the Euler rotations to the hidden rotations, then reset the panel to hidden status.
        protected override void Run_Hide_Transition()
        {
            currentTime -= speedClose * pelsara_Time.deltaTimeGamePlay;
            currentTime = currentTime < 0 ? 0 : currentTime;

            mainTransform.localEulerAngles = Vector3.Lerp(endRotation, startRotation, currentTime);

            if (currentTime <= 0)
            {
                mainTransform.localEulerAngles = endRotation;
                if (on_Transition_Complete != null)
                {
                    on_Transition_Complete.Invoke(false);
                }
                currentStatus = Transition_Status.Hidden;
            }
        }

        //called from another file to start showing the panel.
        //set to right position or set so the panel knows that it should start right when it is done hiding.
        public override void Start_Showing()
        {
            switch (currentStatus)
            {
                case Transition_Status.Visible:
                    mainTransform.localEulerAngles = startRotation;
                    break;
                case Transition_Status.Hiding:
                    currentStatus = Transition_Status.Showing;
                    break;
                case Transition_Status.Hidden:
                    mainTransform.localEulerAngles = endRotation;
                    currentTime = 0;
                    currentStatus = Transition_Status.Showing;
                    break;
            }
        }

        //Set back to hidden state or set panel to start hiding once visible and while hiding.
        public override void Start_Hiding()
        {
            switch (currentStatus)
            {
                case Transition_Status.Hidden:
                    mainTransform.localEulerAngles = endRotation;
                    break;
                case Transition_Status.Showing:
                    currentStatus = Transition_Status.Hiding;
                    break;
                case Transition_Status.Visible:
                    mainTransform.localEulerAngles = startRotation;
                    currentTime = 1;
                    currentStatus = Transition_Status.Hiding;
                    break;
            }
        }

        //called externally to use a manual status set.
        public override void Update_For_Status(Transition_Status newStatus)
        {
            currentStatus = newStatus;
            switch (currentStatus)
            {
                case Transition_Status.Hidden:
                    mainTransform.localEulerAngles = endRotation;
                    break;
                case Transition_Status.Visible:
                    mainTransform.localEulerAngles = startRotation;
                    break;
            }
        }
    }
}
