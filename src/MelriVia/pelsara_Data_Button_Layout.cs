using UnityEngine;

namespace MelriVia
{
    public class pelsara_Data_Button_Layout : ScriptableObject
    {
        [System.Serializable]
        public class button_data
        {
            public bool isVisible;
            public bool isEnabled;
            public int Up;
            public int Down;
            public int Left;
            public int Right;
            public Vector3 position;
        }
        public button_data[] buttonConfig;
        public bool Check_Buttons(pelsara_Button[] buttons)
        {
        // for a length of buttons
        for (int i = 0; i < buttons.Length; i++)
        {
        // return false if button root object is null
        if (buttons[i].ButtonRootObject == null)
        {
          // return false
          return false;
        }
        }

        // return true
        return true;
        }

        public void Store_Button_Config(pelsara_Button[] buttons)
        {
            // Create an array of button data to be the same size as the button array
            buttonConfig = new button_data[buttons.Length];

            // Loop through all of the buttons
            for (int i = 0; i < buttons.Length; i++)
            {
                // Create a new button data instance
                buttonConfig[i] = new button_data();

                // Store whether the button is enabled or visible
                buttonConfig[i].isEnabled = buttons[i].enabled;
                buttonConfig[i].Up = Get_Button_Index(buttons[i].Up, buttons);
                buttonConfig[i].Down = Get_Button_Index(buttons[i].Down, buttons);
                buttonConfig[i].Left = Get_Button_Index(buttons[i].Left, buttons);
                buttonConfig[i].Right = Get_Button_Index(buttons[i].Right, buttons);
                buttonConfig[i].isVisible = buttons[i].ButtonRootObject.activeSelf;
                buttonConfig[i].position = buttons[i].GetComponent<RectTransform>().localPosition;
            }
        }

        public void Load_Button_Config(pelsara_Button[] buttons)
        {
            // Loop through all of the buttons
            for (int i = 0; i < buttons.Length; i++)
            {
                // Retrieve the button data
                buttons[i].enabled = buttonConfig[i].isEnabled;
                buttons[i].Up = buttonConfig[i].Up > -1 ? buttons[buttonConfig[i].Up].ButtonRootObject : null;
                buttons[i].Down = buttonConfig[i].Down > -1 ? buttons[buttonConfig[i].Down].ButtonRootObject : null;
                buttons[i].Left = buttonConfig[i].Left > -1 ? buttons[buttonConfig[i].Left].ButtonRootObject : null;
                buttons[i].Right = buttonConfig[i].Right > -1 ? buttons[buttonConfig[i].Right].ButtonRootObject : null;
                buttons[i].ButtonRootObject.SetActive(buttonConfig[i].isVisible);
                buttons[i].GetComponent<RectTransform>().localPosition = buttonConfig[i].position;
            }
        }

        private int Get_Button_Index(GameObject buttonToFind, pelsara_Button[] buttons)
        {
            // Search through all of the buttons to find a match
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].ButtonRootObject == buttonToFind)
                {
                    return i;
                }
            }

            // Return -1 if no valid button was found
            return -1;
        }
    }
}
