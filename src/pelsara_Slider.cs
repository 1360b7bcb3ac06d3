/*
 * Makes a Unity Slider adjustable by controller and VR laser pointer while it is the selected UI
 * element, and enlarges its expandingObjects while selected. Awake derives the pointer mapping
 * lengths, a step of a tenth of the slider range, and the sound threshold. Update then applies
 * inputs in priority order: laser pointer position, Y and X jumps to max and min, d-pad navigation
 * and stepping, and finally analogue stick movement. Set_VR_Position_Of_Laser_Pointer marks
 * pointer input for the current frame, and LateUpdate clears the mark. Play_Sound limits button
 * sounds to moves of at least 90% of a step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MelriVia;

public class pelsara_Slider : pelsara_UI_Element
{
    public Slider thisSlider;

    public GameObject[] expandingObjects;

    public bool isHorizontal = true;
    
    /// <summary>
    /// Pointer coordinate range that is mapped onto the full slider range; Awake turns each pair
    /// into a length.
    /// </summary>
    public float maxVRX = 3;
    public float minVRX = -3;

    public float maxVRY = 3;
    public float minVRY = -3;

    /// <summary>
    /// Scale factor applied to expandingObjects while selected; 1.15 enlarges them by 15%.
    /// </summary>
    public float expandingPercent = 1.15f;

    float vrXLength = 6;
    float vrYLength = 6;

    float lastTime;

    float sliderVRX;
    float sliderVRY;

    bool sliderMovedByLaserPointer;

    /// <summary>
    /// Negative infinity makes the first Play_Sound call always play.
    /// </summary>
    float lastSliderPosition = float.NegativeInfinity;

    int numExpand;

    float sliderRange;
    float sliderSoundDistance;
    float sliderIncrement;

    /// <summary>
    /// Original and enlarged scales, captured once in Awake. Update writes one set or the other
    /// every frame.
    /// </summary>
    Vector3[] oldScale;
    Vector3[] newScale;
    
    pelsara_UI mainUI;


    void Awake()
    {
        vrXLength = maxVRX - minVRX;
        vrYLength = maxVRY - minVRY;

        // For a slider from 0 to 10: range 10, step 1, sound threshold 0.9.
        sliderRange = thisSlider.maxValue - thisSlider.minValue;

        sliderIncrement = sliderRange * 0.1f;

        sliderSoundDistance = sliderIncrement * 0.9f;


        // With no expanding objects, numExpand stays 0 and the scale loops in Update do nothing.
        if (expandingObjects != null)
        {
            numExpand = expandingObjects.Length;

            if (numExpand > 0)
            {
                oldScale = new Vector3[numExpand];
                newScale = new Vector3[numExpand];

                for (int i = 0; i < numExpand; i++)
                {
                    oldScale[i] = expandingObjects[i].transform.localScale;
                    newScale[i] = oldScale[i] * expandingPercent;
                }
            }
        }
    }


    void Start()
    {
        mainUI = pelsara_UI.instance;
    }


    void OnEnable()
    {
        // Resets the stick timer so time spent disabled isn't applied as one large move.
        lastTime = Time.realtimeSinceStartup;
    }


    protected override void Update()
    {
        // When not selected or input is paused, the original scales are restored and nothing else
        // happens.
        if (EventSystem.current.currentSelectedGameObject != gameObject || !respondToInput)
        {
            for (int i = 0; i < numExpand; i++)
            {
                expandingObjects[i].transform.localScale = oldScale[i];
            }

            return;
        }

        for (int i = 0; i < numExpand; i++)
        {
            expandingObjects[i].transform.localScale = newScale[i];
        }


        if (pelsara_GlobalVariables.controllingPlayerIndex > -1)
        {
            // Pointer input overrides every controller input in this frame.
            if (sliderMovedByLaserPointer)
            {
                if (thisSlider != null)
                {
                    if (isHorizontal)
                    {
                        // Maps the pointer linearly. With the defaults, x = 1.5 gives (1.5 + 3) /
                        // 6 = 0.75 of the range, which is 7.5 on a 0 to 10 slider. Slider clamps
                        // values outside its range.
                        thisSlider.value = sliderRange * ((sliderVRX - minVRX) / vrXLength) + thisSlider.minValue;
                    }
                    else
                    {
                        thisSlider.value = sliderRange * ((sliderVRY - minVRY) / vrYLength) + thisSlider.minValue;
                    }
                }
            }
            else
            {
                // Y jumps to the maximum. When pelsara_PS4 exists, it also needs triangleReleased
                // false on both of this player's move controllers.
                if (pelsara_GlobalVariables.controllerButtonYPressed && (pelsara_PS4.instance == null || (!pelsara_PS4.instance.moveControllersPrimary[pelsara_GlobalVariables.controllingPlayerIndex].triangleReleased && !pelsara_PS4.instance.moveControllersSecondary[pelsara_GlobalVariables.controllingPlayerIndex].triangleReleased)))
                {
                    pelsara_GlobalVariables.controllerButtonYPressed = false;

                    thisSlider.value = thisSlider.maxValue;

                    Play_Sound();
                }
                else
                {
                    // X jumps to the minimum, with the same gate applied to squarePressed on both
                    // move controllers.
                    if (pelsara_GlobalVariables.controllerButtonXPressed && (pelsara_PS4.instance == null || (!pelsara_PS4.instance.moveControllersPrimary[pelsara_GlobalVariables.controllingPlayerIndex].squarePressed && !pelsara_PS4.instance.moveControllersSecondary[pelsara_GlobalVariables.controllingPlayerIndex].squarePressed)))
                    {
                        pelsara_GlobalVariables.controllerButtonXPressed = false;

                        thisSlider.value = thisSlider.minValue;

                        Play_Sound();
                    }
                    else
                    {
                        // D-pad actions happen once each time this player's DPadNavigation flag is
                        // set, because the flag is cleared at the end of the block.
                        if (pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex])
                        {
                            if (pelsara_GlobalVariables.controllerUiElementUpPressed)
                            {
                                pelsara_GlobalVariables.controllerUiElementUpPressed = false;

                                if (Up != null)
                                {
                                    // Up and Down leave the slider and move the selection through
                                    // pelsara_UI.
                                    mainUI.Set_Selected_Button(Up);
                                }

                                Play_Sound();
                            }
                            else
                            {
                                if (pelsara_GlobalVariables.controllerUiElementDownPressed)
                                {
                                    pelsara_GlobalVariables.controllerUiElementDownPressed = false;

                                    if (Down != null)
                                    {
                                        mainUI.Set_Selected_Button(Down);
                                    }

                                    Play_Sound();
                                }
                                else
                                {
                                    if (pelsara_GlobalVariables.controllerUiElementLeftPressed)
                                    {
                                        pelsara_GlobalVariables.controllerUiElementLeftPressed = false;

                                        if (thisSlider != null)
                                        {
                                            // Whole-number sliders step by 1; others step by a
                                            // tenth of the range.
                                            if (!thisSlider.wholeNumbers)
                                            {
                                                thisSlider.value -= sliderIncrement;
                                            }
                                            else
                                            {
                                                --thisSlider.value;
                                            }

                                            Play_Sound();
                                        }
                                    }
                                    else if (pelsara_GlobalVariables.controllerUiElementRightPressed)
                                    {
                                        pelsara_GlobalVariables.controllerUiElementRightPressed = false;

                                        if (thisSlider != null)
                                        {
                                            if (!thisSlider.wholeNumbers)
                                            {
                                                thisSlider.value += sliderIncrement;
                                            }
                                            else
                                            {
                                                ++thisSlider.value;
                                            }
                                        }

                                        Play_Sound();
                                    }
                                }
                            }

                            pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex] = false;
                        }
                        else
                        {
                            // Without a d-pad event, a stick outside the 0.15 dead zone moves the
                            // slider by one full range per second at full deflection, scaled by
                            // how far it is pushed. For example, range 10, a 0.02 s frame and
                            // stick 0.5 add 0.1. The left stick takes precedence over the right.
                            if (pelsara_GlobalVariables.controllerStickLeftValueX > 0.15f || pelsara_GlobalVariables.controllerStickLeftValueX < -0.15f)
                            {
                                if (thisSlider != null)
                                {
                                    thisSlider.value += sliderRange * (Time.realtimeSinceStartup - lastTime) * pelsara_GlobalVariables.controllerStickLeftValueX;
                                }

                                Play_Sound();
                            }
                            else if (pelsara_GlobalVariables.controllerStickRightValueX > 0.15f || pelsara_GlobalVariables.controllerStickRightValueX < -0.15f)
                            {
                                if (thisSlider != null)
                                {
                                    thisSlider.value += sliderRange * (Time.realtimeSinceStartup - lastTime) * pelsara_GlobalVariables.controllerStickRightValueX;
                                }

                                Play_Sound();
                            }
                        }
                    }
                }
            }
        }

        // Stored on every frame that reaches here, as the base for the next frame's stick delta.
        lastTime = Time.realtimeSinceStartup;
    }


    /// <summary>
    /// The pointer flag lasts one frame, so Set_VR_Position_Of_Laser_Pointer must run before this
    /// Update in every frame the pointer drives the slider.
    /// </summary>
    void LateUpdate()
    {
        sliderMovedByLaserPointer = false;
    }


    public void Set_VR_Position_Of_Laser_Pointer(float x, float y)
    {
        sliderVRX = x;
        sliderVRY = y;

        sliderMovedByLaserPointer = true;
    }


    protected override void Play_Sound()
    {
        // Compares against the value at the previous call, not the previous sound. So stick moves
        // of 0.1 per frame against a threshold of 0.9 never sound, while a step of 1 does.
        if (Mathf.Abs(thisSlider.value - lastSliderPosition) >= sliderSoundDistance)
        {
            pelsara_UI.instance.Play_Button_Sound();
        }

        lastSliderPosition = thisSlider.value;
    }
}
