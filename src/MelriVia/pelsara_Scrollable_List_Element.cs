/*
 * Holds one entry of a scrollable list. It stores an id, a flag that turns input handling on or
 * off, and two callbacks that the owning list registers: one for a click and one for a move in a
 * byte direction. Update returns early when this entry is not the event system's selection or
 * input is turned off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Scrollable_List_Element : MonoBehaviour
    {
        [System.NonSerialized]
        public ushort id;

        bool respondToInput = true;

        functionClicked returnFunction;
        functionMoved selectionChanged;

        /// <summary>
        /// The click callback gets this entry's id. The move callback also gets a byte direction.
        /// </summary>
        public delegate void functionClicked(ushort itemID);
        public delegate void functionMoved(ushort itemID, byte direction);

        public void OnPointerEnter(PointerEventData dataName)
        {
            Select_Button(gameObject);
        }

        void Select_Button(GameObject newSelection)
        {
        }

        private void Update()
        {
            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                return;
            }

            if (!respondToInput)
            {
                return;
            }
        }

        public void Respond_To_Input(bool respond)
        {
            respondToInput = respond;
        }

        /// <summary>
        /// Each setter replaces any callback set before it, so only one handler of each kind is
        /// held.
        /// </summary>
        public void Set_Return_Function(functionClicked newFunction)
        {
            returnFunction = newFunction;
        }

        public void Set_Navigation_Function(functionMoved newFunction)
        {
            selectionChanged = newFunction;
        }
    }
}
