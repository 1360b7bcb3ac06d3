using UnityEngine;
using UnityEngine.EventSystems;

namespace MelriVia
{
    //this script deals with UI Elements that need to have the main navigation effect.
    //basically the user clicks on an element and they can move from a box to another box.
    //includes things that won't be clickable, but can be selected and have effects associated with them.
    public class pelsara_UI_Element : MonoBehaviour, IPointerEnterHandler
    {

        //mainly used to easily change navigation functions for the element.
        //assigned in editor, sets up button navigation.
        public GameObject Left;
        public GameObject Right;
        public GameObject Up;
        public GameObject Down;

        //this is the object that controls the UI selection.
        public GameObject mainGameObject;

        public pelsara_Element_Effect_Handler mainEffect;

        public pelsara_Sound mainSound;

        //used to track if the element has focus and whether its effects should be running.
        protected bool respondToInput = true;

        protected bool disabled;

        //used to call select on this object when he is hovered over by the mouse.
        public void OnPointerEnter(PointerEventData dataName)
        {
            pelsara_UI_Manager.instance.Set_Selected_Button(gameObject);
        }

        protected void Select_New_Element(GameObject newSelection)
        {
            pelsara_UI_Manager.instance.Set_Selected_Button(newSelection);
        }

        //tells the element to start responding to attempts to select it.
        public virtual void Respond_To_Input(bool respond)
        {
            respondToInput = respond;
        }

        //quick way to set the input as disabled.
        public virtual void Set_Status(bool status)
        {
            disabled = !status;
        }

        //basic update loop, used to trigger what happens when the UI elements of this object are selected.
        protected virtual void Update()
        {

            if (EventSystem.current.currentSelectedGameObject != mainGameObject || !respondToInput || disabled)
            {
                if (EventSystem.current.currentSelectedGameObject != null && mainEffect != null && mainEffect.isActive)
                {
                    mainEffect.End_Effect();
                }
                return;
            }

            if (mainEffect != null && !mainEffect.isActive)
            {
                mainEffect.Start_Effect();
            }

            if (Up != null && pelsara_Variables.uiUpPressed)
            {
                pelsara_Variables.uiUpPressed = false;
                Select_New_Element(Up);
                Play_Sound();
            }
            else if (Down != null && pelsara_Variables.uiDownPressed)
            {
                pelsara_Variables.uiDownPressed = false;
                Select_New_Element(Down);
                Play_Sound();
            }
            else if (Left != null && pelsara_Variables.uiLeftPressed)
            {
                pelsara_Variables.uiLeftPressed = false;
                Select_New_Element(Left);
                Play_Sound();
            }
            else if (Right != null && pelsara_Variables.uiRightPressed)
            {
                pelsara_Variables.uiRightPressed = false;
                Select_New_Element(Right);
                Play_Sound();
            }
        }

        protected virtual void Play_Sound()
        {
            if (mainSound != null)
            {
                pelsara_Variables.command_Play_Sound.Invoke(mainSound);
            }
        }

    }
}
