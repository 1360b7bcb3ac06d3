/*
 * Runs a selectable input box. On Start it begins the effect handler if this object is already
 * selected and enabled. Each frame, while mainGameObject is selected, responsive and enabled, it
 * moves the selection along the first direction that is pressed and has a target. Unlike the base
 * Update, it neither starts nor ends effects and plays no sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MelriVia
{
    public class pelsara_InputBox : pelsara_UI_Element
    {
        //override to play the intro effect when starting.
        private void Start()
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                if (!disabled && mainEffect != null)
                {
                    mainEffect.Start_Effect();
                }
            }
        }

        //update just needs to make sure it is looking for the right inputs, updating effects is done back in base class.
        protected override void Update()
        {
            if (EventSystem.current.currentSelectedGameObject != mainGameObject || !respondToInput || disabled)
            {
                return;
            }
            // Directions are checked in the order Up, Down, Left, Right, so at most one move
            // happens per frame.
            if (Up != null && pelsara_Variables.uiUpPressed)
            {
                // Clearing the shared flag consumes the press, so an element selected this frame
                // does not move again on the same press.
                pelsara_Variables.uiUpPressed = false;
                Select_New_Element(Up);

                return;
            }
            else if (Down != null && pelsara_Variables.uiDownPressed)
            {
                pelsara_Variables.uiDownPressed = false;
                Select_New_Element(Down);
                return;
            }
            else if (Left != null && pelsara_Variables.uiLeftPressed)
            {
                pelsara_Variables.uiLeftPressed = false;
                Select_New_Element(Left);
                return;
            }
            else if (Right != null && pelsara_Variables.uiRightPressed)
            {
                pelsara_Variables.uiRightPressed = false;
                Select_New_Element(Right);
                return;
            }
        }
    }
}
