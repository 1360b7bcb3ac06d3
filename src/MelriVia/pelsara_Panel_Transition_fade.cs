using UnityEngine;

namespace MelriVia
{
    //this class handles fading transition effects for the panel, as those are the most popular for the systems we will be using.
    public class pelsara_Panel_Transition_fade : pelsara_Panel_Transition
    {

        //used to fade in and fade out the panel.
        //can be set to the parent panel's main canvas, or to other canvases that the developer desires to make transitions for.
        public CanvasGroup mainGroup;

        //Sets up default preferences for the effect.
        protected override void Awake()
        {
            base.Awake();
        }

        //The backend showing transition. Pain in the ass to have to manually define for every christ damn animation.
        //may make a few standard ones later with variables, but they need to be form-fit for every eventuality.
        //This one is a standard fade transition.
        //animate from 0 to 1 during the transition.
        protected override void Run_Show_Transition()
        {

            currentTime += speedOpen * pelsara_Time.deltaTimeGamePlay;
            currentTime = currentTime > 1 ? 1 : currentTime;

            mainGroup.alpha = currentTime;

            if (currentTime >= 1)
            {
                mainGroup.alpha = 1;
                if (on_Transition_Complete != null)
                {
                    on_Transition_Complete.Invoke(true);
                }
                currentStatus = Transition_Status.Visible;
            }
        }

        //The backend hiding transition. Pain in the ass, include this for each according to the effect.
        //animate from 1 to 0 during the transition.
        protected override void Run_Hide_Transition()
        {
            currentTime -= speedClose * pelsara_Time.deltaTimeGamePlay;
            currentTime = currentTime < 0 ? 0 : currentTime;

            mainGroup.alpha = currentTime;

            if (currentTime <= 0)
            {
                mainGroup.alpha = 0;
                if (on_Transition_Complete != null)
                {
                    on_Transition_Complete.Invoke(false);
                }
                currentStatus = Transition_Status.Hidden;
            }
        }

        //called externally to start showing the panel on screen.
        //checks to see what the current status is: May just make a corresponding set_visible method and take out the check to just make it happen on command.
        public override void Start_Showing()
        {
            switch (currentStatus)
            {
                case Transition_Status.Visible:
                    mainGroup.alpha = 1;
                    break;
                case Transition_Status.Hiding:
                    currentStatus = Transition_Status.Showing;
                    break;
                case Transition_Status.Hidden:
                    mainGroup.alpha = 0;
                    currentTime = 0;
                    currentStatus = Transition_Status.Showing;
                    break;
            }
        }

        //calls for the panel to stop being shown on screen.
        //checks to see what the current status if to make sure this runs right.
        public override void Start_Hiding()
        {
            switch (currentStatus)
            {
                case Transition_Status.Hidden:
                    mainGroup.alpha = 0;
                    break;
                case Transition_Status.Showing:
                    currentStatus = Transition_Status.Hiding;
                    break;
                case Transition_Status.Visible:
                    mainGroup.alpha = 1;
                    currentTime = 1;
                    currentStatus = Transition_Status.Hiding;
                    break;
            }
        }

        //manually defines the effect (without need to wait) to the status described externally.
        public override void Update_For_Status(Transition_Status newStatus)
        {
            currentStatus = newStatus;
            switch (currentStatus)
            {
                case Transition_Status.Hidden:
                    mainGroup.alpha = 0;
                    break;
                case Transition_Status.Visible:
                    mainGroup.alpha = 1;
                    break;
            }
        }
    }
}
