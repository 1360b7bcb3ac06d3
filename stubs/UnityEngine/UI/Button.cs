// Stand-in for UnityEngine.UI's controls (Selectable, Button, Slider, Toggle, InputField): they keep their values; Button.onClick is invoked by the host's `click` command.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        private float current;

        public float value
        {
            get { return wholeNumbers ? Mathf.Round(current) : current; }
            set { current = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue); }
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
