/*
 * Lets a UI button be pressed and navigated from a controller as well as by pointer clicks. Awake
 * finds the Button and routes its clicks to Button_Clicked, which sends pelsara_Button_Click with
 * elementID up the hierarchy. Each frame, Update reads the shared input flags in
 * pelsara_GlobalVariables, but only while this object is the EventSystem's selected object and
 * input is enabled. A confirm press invokes the click. A direction either selects the first active
 * target in that direction's array or, when the array is empty, sends pelsara_Button_Navigation
 * upward for a parent to handle.
 */
using UnityEngine;
using UnityEngine.UI;


public class pelsara_Button_Multi : pelsara_UI_Element_Base_Class
{
    /// <summary>
    /// Set through Respond_To_Input. While false, Update ignores controller input, but pointer
    /// clicks still reach the Button through its own listener.
    /// </summary>
    bool respondToInput = true;

    /// <summary>
    /// Navigation targets per direction, tried in order. The first entry whose own activeSelf is
    /// true gets selected, so inactive entries fall through to later ones. A null or empty array
    /// hands navigation to a parent instead.
    /// </summary>
    public GameObject[] Left;
    public GameObject[] Right;
    public GameObject[] Up;
    public GameObject[] Down;

    /// <summary>
    /// Can be assigned in the inspector; otherwise Awake looks for a Button on this object.
    /// </summary>
    public Button thisButon;


    void Awake()
    {
        if (thisButon == null)
        {
            thisButon = gameObject.GetComponent<Button>();
        }

        if (thisButon != null)
        {
            // Only added when a Button was assigned or found on this object.
            thisButon.onClick.AddListener(() => Button_Clicked());
        }
    }


    void Button_Clicked()
    {
        // DontRequireReceiver stops the message from raising an error when no ancestor handles
        // pelsara_Button_Click.
        SendMessageUpwards("pelsara_Button_Click", elementID, SendMessageOptions.DontRequireReceiver);
    }


    void Update()
    {
        // Only the currently selected element reacts, so the shared input flags drive one button
        // at a time.
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != gameObject)
        {
            return;
        }

        if (!respondToInput)
        {
            return;
        }


        // A negative index means no player controls the menu. The index also picks that player's
        // DPadNavigation flag.
        if (pelsara_GlobalVariables.controllingPlayerIndex > -1)
        {
            // Confirm takes precedence over any direction pressed in the same frame.
            if (pelsara_GlobalVariables.controllerButtonAPressed || pelsara_GlobalVariables.inputVRSelectPressed)
            {
                pelsara_GlobalVariables.controllerButtonAPressed = false;
                thisButon.onClick.Invoke();
            }
            else
            {
                // Directional moves are gated per player by DPadNavigation. Up is checked first,
                // then Down, Left and Right, so only one direction is handled each time the flag
                // is set.
                if (pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex])
                {
                    if (pelsara_GlobalVariables.controllerUiElementUpPressed)
                    {
                        pelsara_GlobalVariables.controllerUiElementUpPressed = false;

                        if (Up != null && Up.Length > 0)
                        {
                            for (int i = 0, imax = Up.Length; i < imax; i++)
                            {
                                if (Up[i].activeSelf)
                                {
                                    Select_Button(Up[i]);

                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With no local target, the direction is stored in the inherited
                            // navigationDirection and this element is passed upward so a parent
                            // can choose the next selection.
                            navigationDirection = (byte)pelsara_UI_Navigation_Direction.Up;

                            SendMessageUpwards("pelsara_Button_Navigation", this, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else if (pelsara_GlobalVariables.controllerUiElementDownPressed)
                    {
                        pelsara_GlobalVariables.controllerUiElementDownPressed = false;

                        if (Down != null && Down.Length > 0)
                        {
                            for (int i = 0, imax = Down.Length; i < imax; i++)
                            {
                                if (Down[i].activeSelf)
                                {
                                    Select_Button(Down[i]);

                                    break;
                                }
                            }
                        }
                        else
                        {
                            navigationDirection = (byte)pelsara_UI_Navigation_Direction.Down;

                            SendMessageUpwards("pelsara_Button_Navigation", this, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else if (pelsara_GlobalVariables.controllerDPadLeftPressed || pelsara_GlobalVariables.controllerUiElementLeftPressed)
                    {
                        pelsara_GlobalVariables.controllerDPadLeftPressed = false;

                        if (Left != null && Left.Length > 0)
                        {
                            for (int i = 0, imax = Left.Length; i < imax; i++)
                            {
                                if (Left[i].activeSelf)
                                {
                                    Select_Button(Left[i]);

                                    break;
                                }
                            }
                        }
                        else
                        {
                            navigationDirection = (byte)pelsara_UI_Navigation_Direction.Left;

                            SendMessageUpwards("pelsara_Button_Navigation", this, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else if (pelsara_GlobalVariables.controllerDPadRightPressed || pelsara_GlobalVariables.controllerUiElementRightPressed)
                    {
                        pelsara_GlobalVariables.controllerDPadRightPressed = false;

                        if (Right != null && Right.Length > 0)
                        {
                            for (int i = 0, imax = Right.Length; i < imax; i++)
                            {
                                if (Right[i].activeSelf)
                                {
                                    Select_Button(Right[i]);

                                    break;
                                }
                            }
                        }
                        else
                        {
                            navigationDirection = (byte)pelsara_UI_Navigation_Direction.Right;

                            SendMessageUpwards("pelsara_Button_Navigation", this, SendMessageOptions.DontRequireReceiver);
                        }
                    }

                    // Cleared even when no direction flag was set, so a leftover DPadNavigation
                    // does not carry into a later frame.
                    pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex] = false;
                }
            }
        }
    }


    /// <summary>
    /// Only switches controller handling in Update; the Button's own click events are unaffected.
    /// </summary>
    public void Respond_To_Input(bool respond)
    {
        respondToInput = respond;   
    }
}
