/*
 * Runs the plane-selection carousel. It spawns the plane prefabs in a ring under rootRotate,
 * scales the panel open or shut, and spins the highlighted plane. It also turns controller,
 * keyboard and mouse input into plane changes, unlocks or spawning. The show and hide calls only
 * set the static flags and transition; Update does the scaling and the final deactivation.
 * ChangeSelection records a target index and resets the rotation timer, and Update then lerps the
 * ring to that target. Once the lerp ends, Update enables the target plane and refreshes the lock
 * display. A plane is spawned through CreatePlane, either at once when it is unlocked or after the
 * player confirms the token spend in Player_Unlocked_Plane.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using MelriVia;

public class pelsara_PlaneSelectionUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; every static method reaches the scene object through
    /// it, so they only work between those two calls.
    /// </summary>
    public static pelsara_PlaneSelectionUI instance;

    public float globalPlaneScale = 0.8f;

    public GameObject[] planePrefabs;

    public Transform root;
    public Transform rootRotate;
    public Transform mainCamera;

    public Transform lockedSprite;

    public AudioSource mainAudio;

    public SpriteRenderer buttonPC;
    public SpriteRenderer buttonPS4;
    public SpriteRenderer buttonPS5;
    public SpriteRenderer buttonRift;
    public SpriteRenderer mpAbility;
    public SpriteRenderer mpAbilityTextBackground;
    public SpriteRenderer mpAbilityIconBackground;

    public pelsara_Data_Icon_UI dataRift;
    public pelsara_Data_Icon_UI dataIndex;
    public pelsara_Data_Icon_UI dataVive;

    public TextMeshPro mainText;
    public TextMeshPro tokenMessage1;
    public TextMeshPro tokenMessage2;
    public TextMeshPro combatTokenCost;
    public TextMeshPro currentCombatTokens;

    string textToken = "You need another token to unlock this plane.";
    string textCombatMedal = "You need more combat tokens to unlock this plane.";

    public float planeRotationSpeed = 70.0f;
    float timeToRotate = 0.5f;
    /// <summary>
    /// Starts equal to timeToRotate so no ring lerp runs in Update until ChangeSelection resets it
    /// to zero.
    /// </summary>
    float currentTime = 0.5f;   //This is also the control for start up of the plane

    Quaternion currentRotation = Quaternion.identity;
    Quaternion newRotation = Quaternion.identity;
    /// <summary>
    /// Index shared by planeScripts, the unlock arrays and pelsara_Plane_Manager.instance.planes
    /// for the plane currently targeted.
    /// </summary>
    [System.NonSerialized] public byte indexTarget;

    /// <summary>
    /// Seconds left in a pending delayed show; zero or less means none is running, which
    /// Show_PlaneSelection(float) checks before starting another.
    /// </summary>
    [System.NonSerialized] public float count;
    bool transition = false;
    /// <summary>
    /// Raised by the show and hide paths to abort a waitSeconds coroutine that is still counting.
    /// </summary>
    bool cancel = false;

    /// <summary>
    /// Starts true, so the Hide_PlaneSelection call in Start shrinks the panel from its scene scale
    /// to zero over the first frames.
    /// </summary>
    public static bool showingPlaneSelect = true;
    /// <summary>
    /// While false, Update forces an open panel closed, and Set_Rotation, CreatePlane and
    /// _Show_PlaneSelection do nothing.
    /// </summary>
    public static bool canOpenPlaneSelect = true;
    /// <summary>
    /// Becomes true only after CreatePlane or Select_Plane_Manually spawns a plane; Awake resets
    /// it.
    /// </summary>
    public static bool isReady = false;

    int planeCount = 0;

    float currentPlaneRotationAngle = 0.0f;

    /// <summary>
    /// Radius of the ring in rootRotate's local space, applied to each plane in
    /// Init_PlaneSelectionUI.
    /// </summary>
    public static float planeDistance = 3.0f;

    /// <summary>
    /// Same length and order as planePrefabs; a slot stays null where the prefab is null, hence the
    /// null check in Update.
    /// </summary>
    pelsara_PlaneSelect_Plane[] planeScripts;

    void Awake()
    {
        instance = this;
        isReady = false;
    }

    void Start()
    {
        Update_Sprites_For_Platform();
        // Must run before Set_Locked_Text and before the first Update, since both index
        // planeScripts or read the plane data for indexTarget.
        Init_PlaneSelectionUI();
        Hide_PlaneSelection();
        Set_Locked_Text();

        mpAbilityTextBackground.enabled = pelsara_MP.mpActive;
        mpAbilityIconBackground.enabled = pelsara_MP.mpActive;

        mainText.text = "";
        mpAbility.sprite = null;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        // Opening was disallowed while the panel is shown, so begin the closing transition.
        if (!canOpenPlaneSelect && showingPlaneSelect)
        {
            showingPlaneSelect = false;
            transition = true;
        }

        if (transition)
        {
            if (showingPlaneSelect)
            {
                // MoveTowards moves the scale vector by at most 5 units of length per second; zero
                // to Vector3.one is about 1.73 long, so opening takes roughly 0.35 seconds.
                root.localScale = Vector3.MoveTowards(root.localScale, Vector3.one, Time.deltaTime * 5.0f);
                if (root.localScale == Vector3.one)
                {
                    transition = false;
                }
            }
            else
            {
                root.localScale = Vector3.MoveTowards(root.localScale, Vector3.zero, Time.deltaTime * 5.0f);
                if (root.localScale == Vector3.zero)
                {
                    // The root is deactivated only after it has fully shrunk, so hiding animates
                    // before the panel disappears.
                    root.gameObject.SetActive(false);
                    transition = false;
                }
            }
        }

        if (showingPlaneSelect)
        {
            // The spin advances with pelsara_Main_Game.deltaTimeGamePlay, while the ring lerp and
            // the scale transition use Time.deltaTime.
            currentPlaneRotationAngle += planeRotationSpeed * pelsara_Main_Game.deltaTimeGamePlay;
            // A single subtraction keeps the angle below 360 as long as one frame adds less than a
            // full turn; for example, 355 + 10 = 365 becomes 5.
            currentPlaneRotationAngle = currentPlaneRotationAngle < 360 ? currentPlaneRotationAngle : (currentPlaneRotationAngle - 360.0f);

            Quaternion planeRotation = Quaternion.Euler(0.0f, currentPlaneRotationAngle, 0.0f);

            for (int i = 0; i < planeScripts.Length; i++)
            {
                // Every plane gets the same angle and rotation, and each plane's script decides
                // what to do with them.
                if (planeScripts[i] != null) { planeScripts[i].pelsara_Update(currentPlaneRotationAngle, planeRotation); }
            }

            if (currentTime < timeToRotate) //Update Plane/Planet rotation Start
            {
                currentTime += Time.deltaTime;

                // The rotation goes from the one captured in ChangeSelection to its target as
                // currentTime/timeToRotate runs from 0 to 1 over half a second; Lerp clamps t, so
                // overshooting on the last frame is harmless.
                rootRotate.transform.rotation = Quaternion.Lerp(currentRotation, newRotation, currentTime / timeToRotate);

                if (currentTime >= timeToRotate)
                {
                    // Only on the frame the timer crosses timeToRotate is the target plane
                    // enabled, and the angle it returns becomes the new starting spin angle.
                    currentPlaneRotationAngle = planeScripts[instance.indexTarget].Set_Status(true); //New Plane needs to be enabled
                    Set_Locked_Text();
                }
            }   

            // AngleAxis with 0 degrees is the identity, so root simply copies the camera's
            // rotation every frame.
            instance.root.transform.rotation = Quaternion.AngleAxis(0, instance.mainCamera.transform.up) * instance.mainCamera.transform.rotation; //Update Plane Rotation End

            //=========================

            bool secondaryButtonRightController = false;
            bool secondaryButtonLeftController = false;

            if (pelsara_Manager_VR.currentVrDeviceType != pelsara_Manager_VR.VRDeviceType.Index) //if it's not valve index controllers, secondary buttons aren't in the iu anyway
            {
                secondaryButtonLeftController = pelsara_Manager_VR.instance.controllerSecondary.gripButton.wasButtonPressed; //Grip button acts as the secondary button (on the lower part)
                secondaryButtonRightController = pelsara_Manager_VR.instance.controllerPrimary.gripButton.wasButtonPressed; //Grip button acts as the secondary button (on the lower part)
            }

            //Right Scroll Wheel
            if ((pelsara_GlobalVariables.controllerButtonRightShoulder || pelsara_Manager_VR.instance.controllerPrimary.secondaryButton.wasButtonPressed) || secondaryButtonRightController
                || pelsara_GlobalVariables.controllerDPadRightPressed || Input.mouseScrollDelta.y > 0
                || (Input.GetButtonDown("Horizontal") && Input.GetAxis("Horizontal") > 0))
            {
                // Steps are ignored while a menu is open. Without planeReverse, right steps down
                // and wraps from 0 to planePrefabs.Length - 1, so with eight prefabs 0 goes to 7.
                // The upward step passes currentPlane + 1 unwrapped.
                if (!pelsara_UI.inMenu)
                {
                    // planeReverse swaps which direction each input steps.
                    if (pelsara_GlobalVariables.planeReverse) { GameManager.instance.Change_Plane((byte)(GameManager.instance.currentPlane + 1)); }
                    else { GameManager.instance.Change_Plane((byte)(GameManager.instance.currentPlane > 0 ? GameManager.instance.currentPlane - 1 : planePrefabs.Length - 1)); }
                }
            }
            else if ((pelsara_GlobalVariables.controllerButtonLeftShoulder || pelsara_Manager_VR.instance.controllerSecondary.secondaryButton.wasButtonPressed) || secondaryButtonLeftController
                || pelsara_GlobalVariables.controllerDPadLeftPressed || Input.mouseScrollDelta.y < 0
                || (Input.GetButtonDown("Horizontal") && Input.GetAxis("Horizontal") < 0))
            {
                // Left input mirrors the right branch, with the directions exchanged.
                if (!pelsara_UI.inMenu)
                {
                    if (pelsara_GlobalVariables.planeReverse) { GameManager.instance.Change_Plane((byte)(GameManager.instance.currentPlane > 0 ? GameManager.instance.currentPlane - 1 : planePrefabs.Length - 1)); }
                    else { GameManager.instance.Change_Plane((byte)(GameManager.instance.currentPlane + 1)); }
                }
            }

            // The mouse uses GetMouseButton, which is true on every frame the button is held,
            // unlike the key checks, which fire only on the press frame.
            if (pelsara_GlobalVariables.controllerButtonAPressed || pelsara_GlobalVariables.inputVRSelectPressed || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.X) || (Input.GetMouseButton(0) && !pelsara_GlobalVariables.touchPadHeld))
            {
                // Selection is ignored while the yes/no window is up or a menu is open.
                if (!pelsara_UI.instance.mainMenu_YesNo.gameObject.activeSelf &&
                    !pelsara_UI.inMenu)
                {
                    // Multiplayer and single player keep separate unlock arrays.
                    if (pelsara_MP.mpActive ? pelsara_GlobalVariables.planeUnlockedMultiplayer[instance.indexTarget] : pelsara_GlobalVariables.planeUnlocked[instance.indexTarget])  //If Air Plane has been Selected
                    {
                        CreatePlane();
                        return; //Return or else the escape(select) button will trigger the plane to be unlocked in the Main Menu
                    }
                    else if (pelsara_MP.mpActive ? pelsara_GlobalVariables.combatTokens >= pelsara_Plane_Manager.instance.planes[instance.indexTarget].combatTokensRequired : pelsara_GlobalVariables.tokens > 0)
                    {
                        pelsara_UI.instance.Show_YesNo_Window_Unlock_Plane(pelsara_Strings.ui_string_unlockPlane, Player_Unlocked_Plane); //Plane is locked, Show window for the player to unlock the plane
                        return;
                    }
                    else
                    {
                        // The plane is neither owned nor affordable, so show a message chosen by
                        // mode, with no close callback attached.
                        pelsara_Window_Info.instance.cb_WindowCloses = null;
                        pelsara_Window_Info.instance.Set_Text(pelsara_MP.mpActive ? textCombatMedal : textToken, true);
                        pelsara_Window_Info.instance.mainUIPanel.Panel_Show();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Called back by the yes/no window; only returnVal 1 proceeds. In multiplayer it spends the
    /// plane's combat token cost, and otherwise a single token. It then marks the plane unlocked,
    /// requests a settings save and spawns the plane.
    /// </summary>
    public void Player_Unlocked_Plane(byte returnVal)
    {
        if (returnVal != 1) { return; }
        bool unlockedAll = true;

        if (pelsara_MP.mpActive)
        {
            pelsara_GlobalVariables.planeUnlockedMultiplayer[instance.indexTarget] = true;
            pelsara_GlobalVariables.combatTokens -= pelsara_Plane_Manager.instance.planes[instance.indexTarget].combatTokensRequired;
        }
        else
        {
            pelsara_GlobalVariables.planeUnlocked[instance.indexTarget] = true;
            pelsara_GlobalVariables.tokens -= 1;
        }

        pelsara_Saved_Settings.instance.Need_To_Save_Settings();
        CreatePlane();

        // The all-unlocked check reads only the single-player array, even when the unlock just
        // made was a multiplayer one.
        for (int i = 0; i < pelsara_GlobalVariables.planeUnlocked.Length; i++)
        {
            if (!pelsara_GlobalVariables.planeUnlocked[i]) { unlockedAll = false; break; }
        }

        if (unlockedAll) { GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 18); }
    }

    void Set_Locked_Text()
    {
        // Token cost and balance texts appear only for a locked plane in multiplayer; in single
        // player they stay hidden.
        bool isMp = pelsara_MP.mpActive;
        bool showInfo = isMp ? !pelsara_GlobalVariables.planeUnlockedMultiplayer[indexTarget] : false;

        lockedSprite.gameObject.SetActive(pelsara_MP.mpActive ? !pelsara_GlobalVariables.planeUnlockedMultiplayer[indexTarget] : !pelsara_GlobalVariables.planeUnlocked[instance.indexTarget]);

        tokenMessage1.enabled = showInfo;
        tokenMessage2.enabled = showInfo;
        combatTokenCost.enabled = showInfo;
        currentCombatTokens.enabled = showInfo;

        //Set the token cost
        pelsara_Main_Game.instance.Set_Character_Array_To_Int(pelsara_Plane_Manager.instance.planes[indexTarget].combatTokensRequired);
        // Set_Character_Array_To_Int fills one shared charArray, so each fill must be read before
        // the next fill overwrites it.
        combatTokenCost.SetCharArray(pelsara_Main_Game.instance.charArray);

        //Set the current amount
        pelsara_Main_Game.instance.Set_Character_Array_To_Int(pelsara_GlobalVariables.combatTokens);
        currentCombatTokens.SetCharArray(pelsara_Main_Game.instance.charArray);
    }

    public void Init_PlaneSelectionUI()
    {
        // The ring spacing below divides by planeCount, including null prefab slots, so a null
        // prefab leaves a gap in the ring.
        planeCount = planePrefabs.Length;

        //Set the plane Scripts Array

        int i = 0;
        int count = 0;

        for (; i < planeCount; i++)
        {
            if (planePrefabs[i] != null) { count++; }
        }

        planeScripts = new pelsara_PlaneSelect_Plane[planeCount];

        //Instantiate planes and put them in position

        i = 0;
        int cnt = 0;

        for (; i < planeCount; i++)
        {
            if (planePrefabs[i] == null ) { continue; }

            GameObject plane = Instantiate(planePrefabs[i], Vector3.zero, Quaternion.identity, rootRotate) as GameObject;

            // Plane i sits at -360*i/planeCount degrees around the up axis; with four planes, i =
            // 1 gives -90 degrees, so forward becomes (-1,0,0), or (-3,0,0) after scaling by
            // planeDistance.
            Vector3 pos = Quaternion.AngleAxis(i * -360.0f / planeCount, Vector3.up) * Vector3.forward;
            pos *= planeDistance;

            plane.transform.localPosition = pos;
            // LookAt points the plane at the centre, and reversing forward then turns it to face
            // outward.
            plane.transform.LookAt(rootRotate);
            plane.transform.forward *= -1.0f;

            // Every non-null prefab is expected to carry a pelsara_PlaneSelect_Plane component,
            // because Update and ChangeSelection call into it.
            planeScripts[i] = plane.GetComponent<pelsara_PlaneSelect_Plane>();
            planeScripts[i].Set_Local_Position(pos);
        }
    }

    public void _Show_PlaneSelection()
    {
        // The cancel flag stops any delayed show from opening the panel a second time.
        if (!canOpenPlaneSelect || showingPlaneSelect) { return; }
        cancel = true;
        pelsara_Camera_Controller.instance.Set_Starting_Camera();
        pelsara_Object_Preview.instance.Set_Preview_Status(true);
        GameManager.instance.DestroyCurrentPlane();
        instance.transition = true;
        showingPlaneSelect = true;
        Set_Rotation();
        Set_Locked_Text();
        instance.root.gameObject.SetActive(true);
        if (!mainAudio.isPlaying) { mainAudio.Play(); }
        pelsara_UI.instance.Show_Mouse();
        currentPlaneRotationAngle = planeScripts[instance.indexTarget].Set_Status(true); //New Plane needs to be enabled

        // The ability text is read from GameManager's currentPlane, not from indexTarget; only
        // multiplayer shows it.
        mainText.text = pelsara_MP.mpActive ? pelsara_Plane_Manager.instance.planes[GameManager.instance.currentPlane].specialAbility.abilityName + " - " + pelsara_Plane_Manager.instance.planes[GameManager.instance.currentPlane].specialAbility.description : "";
        mpAbility.sprite = pelsara_MP.mpActive ? pelsara_Plane_Manager.instance.planes[GameManager.instance.currentPlane].specialAbility.icon : null;
    }

    public static void Show_PlaneSelection()
    {
        instance._Show_PlaneSelection();
    }

    /// <summary>
    /// Starts a delayed show only when no delay is running, that is when count is zero or less.
    /// </summary>
    public void Show_PlaneSelection(float time)
    {
        if (instance.count <= 0) { instance.StartCoroutine(waitSeconds(time)); }
    }

    public IEnumerator waitSeconds(float time)
    {
        cancel = false;
        count = time;
        // Counts down by frame time and exits early once any show or hide call raises cancel.
        while (count > 0 && !cancel)
        {
            count -= Time.deltaTime;
            yield return null;
        }
        // Reset so the next Show_PlaneSelection(float) call can start a new delay.
        count = 0;
        if (!cancel) { _Show_PlaneSelection(); }
    }

    public static void Hide_PlaneSelection()
    {
        // Only flags are set here; Update shrinks the root and deactivates it once it reaches zero
        // scale.
        instance.cancel = true;
        instance.transition = true;
        showingPlaneSelect = false;

        if (!instance.mainAudio.isPlaying) { instance.mainAudio.Play(); }
    }

    /// <summary>
    /// Does nothing while hidden and returns the unchanged indexTarget. Otherwise it disables the
    /// old plane, starts a 0.5 second ring lerp and returns newIndex.
    /// </summary>
    public static byte ChangeSelection(byte newIndex)
    {
        if (showingPlaneSelect)
        {
            instance.planeScripts[instance.indexTarget].Set_Status(false);

            instance.indexTarget = newIndex;
            instance.currentTime = 0.0f;
            instance.currentRotation = instance.rootRotate.transform.rotation;
            // The target angle is indexTarget*360/planeCount about the camera's up; with four
            // planes, index 1 gives 90 degrees, the opposite sign of that plane's -90 degree
            // placement.
            instance.newRotation = Quaternion.AngleAxis(instance.indexTarget * 360.0f / instance.planeCount, instance.mainCamera.transform.up) * instance.mainCamera.transform.rotation;

            // Stays hidden until the lerp ends and Update calls Set_Locked_Text for the new index.
            instance.lockedSprite.gameObject.SetActive(false);

            instance.mainText.text = pelsara_MP.mpActive ? pelsara_Plane_Manager.instance.planes[newIndex].specialAbility.abilityName + " - " + pelsara_Plane_Manager.instance.planes[newIndex].specialAbility.description : "";
            instance.mpAbility.sprite = pelsara_MP.mpActive ? pelsara_Plane_Manager.instance.planes[newIndex].specialAbility.icon : null;
            return newIndex;
        }
        return instance.indexTarget;
    }

    public static void Set_Rotation()
    {
        if (!canOpenPlaneSelect) { return; }
        instance.root.transform.rotation = (Quaternion.AngleAxis(0, instance.mainCamera.transform.up) * instance.mainCamera.transform.rotation);
    }

    public static void CreatePlane()
    {
        if (!canOpenPlaneSelect) { return; }
        if (showingPlaneSelect)
        {
            GameManager.instance.Create_Plane(instance.indexTarget);
            // The camera type passed depends on whether multiplayer is active.
            if (pelsara_MP.mpActive) { pelsara_Camera_Controller.instance.Set_Camera_To_First_Camera_Of_Type(0); }
            else { pelsara_Camera_Controller.instance.Set_Camera_To_First_Camera_Of_Type(1); }

            Hide_PlaneSelection();
            isReady = true;
        }
    }

    /// <summary>
    /// Unlike CreatePlane, this skips the canOpenPlaneSelect and showingPlaneSelect checks, and it
    /// uses camera type 1 in every mode.
    /// </summary>
    public static void Select_Plane_Manually(int indexOfPlane)
    {
        GameManager.instance.Create_Plane(indexOfPlane);
        pelsara_Camera_Controller.instance.Set_Camera_To_First_Camera_Of_Type(1);

        Hide_PlaneSelection();
        isReady = true;
    }

    public void Update_Sprites_For_Platform()
    {
        // Each case enables exactly one of the four button renderers. Rift, Index and Vive share
        // buttonRift and only swap its sprite; any unlisted platform gets the PC button.
        switch (pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
        {
            case pelsara_Data_Hardware_Platform.platformType.Playstation4:

                buttonPC.enabled = false;
                buttonRift.enabled = false;
                buttonPS4.enabled = true;
                buttonPS5.enabled = false;

                break;

            case pelsara_Data_Hardware_Platform.platformType.Playstation5:

                buttonPC.enabled = false;
                buttonRift.enabled = false;
                buttonPS4.enabled = false;
                buttonPS5.enabled = true;

                break;


            //Rift Controllers
            //=============================

            case pelsara_Data_Hardware_Platform.platformType.Rift:

                buttonPC.enabled = false;
                buttonPS4.enabled = false;
                buttonPS5.enabled = false;
                buttonRift.enabled = true;

                buttonRift.sprite = dataRift.mainSprite;

                break;

            case pelsara_Data_Hardware_Platform.platformType.Index:

                buttonPC.enabled = false;
                buttonPS4.enabled = false;
                buttonPS5.enabled = false;
                buttonRift.enabled = true;

                buttonRift.sprite = dataIndex.mainSprite;

                break;

            case pelsara_Data_Hardware_Platform.platformType.Vive:

                buttonPC.enabled = false;
                buttonPS4.enabled = false;
                buttonPS5.enabled = false;
                buttonRift.enabled = true;

                buttonRift.sprite = dataVive.mainSprite;

                break;

            default:

                buttonPS4.enabled = false;
                buttonRift.enabled = false;
                buttonPC.enabled = true;
                buttonPS5.enabled = false;

                break;
        }
    }
}
