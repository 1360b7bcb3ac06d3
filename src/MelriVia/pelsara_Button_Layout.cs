using UnityEngine;

namespace MelriVia
{
    //this class stores the effect listings for the current layout and can be called externally to set the layout of the buttons in the current system.
    //only stores buttons in the main collider system, but the idea would be to also allow users to to set buttons in the  current window.
    //this can include other teleporters and other things like that.
    public class pelsara_Button_Layout : MonoBehaviour
    {
        public pelsara_Data_Button_Layout[] buttonLayouts;
        public pelsara_Button[] buttons;

        //sets the button layout and runs the configs for it.
        public void Set_Layout(int layoutID)
        {
            buttonLayouts[layoutID].Load_Button_Config(buttons);
        }

        public void Set_Layout(pelsara_Data_Button_Layout layoutConfig)
        {
            for (byte i = 0; i < buttonLayouts.Length; i++)
            {
                if (buttonLayouts[i] == layoutConfig)
                {
                    buttonLayouts[i].Load_Button_Config(buttons);
                    return;
                }
            }
        }

    }
}
