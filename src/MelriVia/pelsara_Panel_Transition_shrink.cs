using UnityEngine;

namespace MelriVia
{
    //this class handles the shrinking / growing effect of UI elements.
    public class pelsara_Panel_Transition_shrink : pelsara_Panel_Transition
    {

        //Backend set up of how the animation works during the transitions.
        //How the panel looks over the timeline of them showing.
        protected override void Run_Show_Transition()
        {
            currentTime += speedOpen * pelsara_Time.deltaTimeGamePlay;
            currentTime = currentTime > 1 ? 1 : currentTime;

            //have to do this because of curves.
            //Curves are fucked up and don't work for reasons.
            //This makes sure the returns on them are correct.
            currentScale = pelsara_UI_Manager.instance.uiPanelCurve.Evaluate(currentTime);
            currentScale = currentScale < 0 ? 0 : currentScale;

            mainTransform.localScale = new Vector3(baseScale.x * currentScale, baseScale.y * currentScale, baseScale.z * currentScale);

            if (currentTime >= 1)
            {
                mainTransform.localScale = baseScale;
                if (on_Transition_Complete != null)
                {
                    on_Transition_Complete.Invoke(true);
                }
                currentStatus = Transition_Status.Visible;
            }
        }
        //the backend transition for hiding, will typically use same as above.
        protected override void Run_Hide_Transition()
        {
            currentTime -= speedClose * pelsara_Time.deltaTimeGamePlay;
            currentTime = currentTime < 0 ? 0 : currentTime;

            //have to do this because of curves.
            //Curves are fucked up and don't work for reasons.
            //This makes sure the returns on them are correct.
            currentScale = pelsara_UI_Manager.instance.uiPanelCurve.Evaluate(currentTime);
            currentScale = currentScale < 0 ? 0 : currentScale;

            mainTransform.localScale = new Vector3(baseScale.x * currentScale, baseScale.y * currentScale, baseScale.z * currentScale);

            if (currentTime <= 0)
            {
                mainTransform.localScale = Vector3.zero;
                if (on_Transition_Complete != null)
                {
                    on_Transition_Complete.Invoke(false);
                }
                currentStatus = Transition_Status.Hidden;
            }
        }

        //called externally to start showing the panel from its hidden state (or it will set to visible if it is ending the transition out right now.
        public override void Start_Showing()
        {
            switch (currentStatus)
            {
                case Transition_Status.Visible:
                    mainTransform.localScale = baseScale;
                    break;
                case Transition_Status.Hiding:
                    currentStatus = Transition_Status.Showing;
                    break;
                case Transition_Status.Hidden:
                    mainTransform.localScale = Vector3.zero;
                    currentTime = 0;
                    currentStatus = Transition_Status.Showing;
                    break;
            }
        }

        //called externally to make the panel transition out of its visible state.
        public override void Start_Hiding()
        {
            switch (currentStatus)
            {
                case Transition_Status.Hidden:
                    mainTransform.localScale = Vector3.zero;
                    break;
                case Transition_Status.Showing:
                    currentStatus = Transition_Status.Hiding;
                    break;
                case Transition_Status.Visible:
                    mainTransform.localScale = baseScale;
                    currentTime = 1;
                    currentStatus = Transition_Status.Hiding;
                    break;
            }
        }

        //called externally to set it to a specific state.
        public override void Update_For_Status(Transition_Status newStatus)
        {
            currentStatus = newStatus;
            switch (currentStatus)
            {
                case Transition_Status.Hidden:
                    mainTransform.localScale = Vector3.zero;
                    break;
                case Transition_Status.Visible:
                    mainTransform.localScale = baseScale;
                    break;
            }
        }
    }
}
