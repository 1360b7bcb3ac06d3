using UnityEngine;
using UnityEngine.Events;

namespace MelriVia
{
    //Base class to handle transitions from one state to another. Can be called externally and handles the animations for said transitions.
    public class pelsara_Panel_Transition : MonoBehaviour
    {
        [System.Serializable] public class eventBool : UnityEvent<bool> { }

        public enum Transition_Status { Hiding, Hidden, Showing, Visible }

        //How fast the opening and closing transitions and the related effects run.
        public float speedAdjustment = 1;

        //The transform the effect happens on.
        public Transform mainTransform;
        //Event for indication of transition types. Used for indications.
        public eventBool on_Transition_Complete;
        public pelsara_UI_Panel mainUiPanel;

        //a record used on the backend of calculations for the current scale during the transitions and as the Vector3 multiplier later on.
        protected float currentTime;

        //Real vars for the transition speed.
        //when changing speed to a certain panel, Set_Speeds or Adjust_Speeds recalculates them.
        protected float currentScale = 1;
        protected float speedOpen = 2;
        protected float speedClose = 2;

        //Record of the base scale for transformations. Used to then allow us to change size without changing base scale.
        protected Vector3 baseScale;

        //Keeps track of what state the transition is currently in.
        protected Transition_Status currentStatus = Transition_Status.Hidden;

        //records the base scale and sets the starting status from whether the object is active.
        protected virtual void Awake()
        {
            baseScale = mainTransform.localScale;
            currentStatus = gameObject.activeSelf ? Transition_Status.Visible : Transition_Status.Hidden;
        }

        //Runs the backend transitions, but nothing public. Everything is called externally.
        private void Update() {

            if (pelsara_Variables.systemDialogOpen) {
                return;
            }

            switch (currentStatus)
            {
                case Transition_Status.Hiding:
                    Run_Hide_Transition();
                    break;
                case Transition_Status.Showing:
                    Run_Show_Transition();
                    break;
            }
        }

        //all of these do nothing in their virtual form, implement them for the transition type.
        public virtual void Start_Showing() { }
        public virtual void Start_Hiding() { }
        protected virtual void Run_Show_Transition() { }
        protected virtual void Run_Hide_Transition() { }
        public virtual void Update_For_Status(Transition_Status newStatus) { }

        public Transition_Status Get_Status()
        {
            return currentStatus;
        }

        public void Set_Speeds(float open, float close)
        {
            speedOpen = open * speedAdjustment;
            speedClose = close * speedAdjustment;
        }

        public void Adjust_Speeds(float speedAdjustment)
        {
            speedOpen *= speedAdjustment;
            speedClose *= speedAdjustment;
        }
    }
}
