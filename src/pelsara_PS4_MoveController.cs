/*
 * Holds one Move controller's button and trigger state and turns raw button bits into held,
 * pressed and released flags. Each frame Update_Buttons decodes the input and compares it with the
 * lastButton fields, callers read the results, and Store_Last_Controller_Button_State then saves
 * the held states for the next comparison. Without that last call a held button would report
 * pressed on every update. Reset_Controller clears everything, while Clear_Controller_Button_Press
 * drops only the one-update edges.
 */
using UnityEngine;

public class pelsara_PS4_MoveController : MonoBehaviour
{
    #region Input Status

    public bool isConnected;

    /// <summary>
    /// Values are single-bit masks tested against the raw button integer; the trigger's held state
    /// is taken from the analog value, not from the Trigger bit.
    /// </summary>
    public enum Move_Buttons
    {
        Trigger = 2,             // Trigger button
        Move = 4,                // Move button to power the device on
        Options = 8,             // Options button
        Triangle = 16,           // Triangle button
        O = 32,                  // O button
        X = 64,                  // X button
        Square = 128             // Square button
    }

    /// <summary>
    /// Edge flags: true only on the update where the held state differs from the stored last state.
    /// </summary>
    public bool xPressed;
    public bool oPressed;
    public bool squarePressed;
    public bool trianglePressed;
    public bool triggerPressed;
    public bool movePressed;
    public bool optionsPressed;

    public bool xReleased;
    public bool oReleased;
    public bool squareReleased;
    public bool triangleReleased;
    public bool triggerReleased;
    public bool moveReleased;
    public bool optionsReleased;

    public bool buttonX;
    public bool buttonO;
    public bool buttonSquare;
    public bool buttonTriangle;
    public bool buttonTrigger;
    public bool buttonMove;
    public bool buttonOptions;

    /// <summary>
    /// Held states saved by Store_Last_Controller_Button_State, used as the baseline for edge
    /// detection.
    /// </summary>
    public bool lastButtonX;
    public bool lastButtonO;
    public bool lastButtonSquare;
    public bool lastButtonTriangle;
    public bool lastButtonTrigger;
    public bool lastButtonMove;
    public bool lastButtonOptions;

    /// <summary>
    /// Analog trigger from 0 to 1 when tVal is in 0 to 255.
    /// </summary>
    public float triggerValue;
    #endregion 

    /// <summary>
    /// Set all controller values to default
    /// </summary>
    public void Reset_Controller()
    {
        xPressed = false;
        oPressed = false;
        optionsPressed = false;
        squarePressed = false;
        trianglePressed = false;
        triggerPressed = false;
        movePressed = false;
         
        xReleased = false;
        oReleased = false;
        squareReleased = false;
        triangleReleased = false;
        triggerReleased = false;
        moveReleased = false;
        optionsReleased = false;

        buttonX = false;
        buttonO = false;
        buttonOptions = false;
        buttonSquare = false;
        buttonTriangle = false;
        buttonTrigger = false;
        buttonMove = false;

        lastButtonX = false;
        lastButtonO = false;
        lastButtonOptions = false;
        lastButtonSquare = false;
        lastButtonTriangle = false;
        lastButtonTrigger = false;
        lastButtonMove = false;

        triggerValue = 0;
    }

    /// <summary>
    /// Held and last states are kept, so the next Update_Buttons still detects edges correctly.
    /// </summary>
    public void Clear_Controller_Button_Press()
    {
        xPressed = false;
        oPressed = false;
        optionsPressed = false;
        squarePressed = false;
        trianglePressed = false;
        triggerPressed = false;
        movePressed = false;

        xReleased = false;
        oReleased = false;
        squareReleased = false;
        triangleReleased = false;
        triggerReleased = false;
        moveReleased = false;
        optionsReleased = false;
    }

    public void Update_Buttons(int buttonValues, int tVal)
    {
        // For example, tVal 128 gives about 0.502.
        triggerValue = (float)tVal / 255f;

        // For example, buttonValues 68 has bits 4 and 64 set, so buttonMove and buttonX are true
        // and the rest false.
        buttonMove = (buttonValues & (int)Move_Buttons.Move) != 0;
        buttonO = (buttonValues & (int)Move_Buttons.O) != 0;
        buttonOptions = (buttonValues & (int)Move_Buttons.Options) != 0;
        buttonSquare = (buttonValues & (int)Move_Buttons.Square) != 0;
        buttonTriangle = (buttonValues & (int)Move_Buttons.Triangle) != 0;
        buttonX = (buttonValues & (int)Move_Buttons.X) != 0;
        // The trigger counts as held above 0.333, so tVal 85 (about 0.3333) counts and 84 (about
        // 0.329) does not.
        buttonTrigger = (triggerValue > .333f);

        // Pressed means held now but not at the last stored state, i.e. a rising edge.
        movePressed = buttonMove && !lastButtonMove;
        oPressed = buttonO && !lastButtonO;
        optionsPressed = buttonOptions && !lastButtonOptions;
        squarePressed = buttonSquare && !lastButtonSquare;
        trianglePressed = buttonTriangle && !lastButtonTriangle;
        triggerPressed = buttonTrigger && !lastButtonTrigger;
        xPressed = buttonX && !lastButtonX;

        // Released means held at the last stored state but not now, i.e. a falling edge.
        moveReleased = !buttonMove && lastButtonMove;
        oReleased = !buttonO && lastButtonO;
        optionsReleased = !buttonOptions && lastButtonOptions;
        squareReleased = !buttonSquare && lastButtonSquare;
        triangleReleased = !buttonTriangle && lastButtonTriangle;
        triggerReleased = !buttonTrigger && lastButtonTrigger;
        xReleased = !buttonX && lastButtonX;
    }

    /// <summary>
    /// Store the last states of each button to be used in press/release state check
    /// </summary>
    public void Store_Last_Controller_Button_State()
    {
        lastButtonMove = buttonMove;
        lastButtonO = buttonO; 
        lastButtonOptions = buttonOptions;
        lastButtonSquare = buttonSquare;
        lastButtonTriangle = buttonTriangle;
        lastButtonTrigger = buttonTrigger;
        lastButtonX = buttonX;
    }
}
