/*
 * Runs a step-by-step flight tutorial. Update drives a small state machine: it sets up the round,
 * starts the first instruction's voice-over coroutine, then checks the current step every frame
 * until the index passes the last instruction. Each step has per-input flags and an optional
 * action flag that a per-step check method sets. When a step passes, NextTutorial advances the
 * index, plays the next clip, shows its text and moves the reset point. Ring steps spawn two rings
 * ahead of the plane, RingHit counts hits and points, and ResetPosition returns the plane to the
 * saved reset point. On reaching the final instruction, Quit awards the points and loads the main
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class pelsara_Tutorial : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; pelsara_TutorialBarrier calls ResetPosition through
    /// it.
    /// </summary>
    public static pelsara_Tutorial instance;

    /// <summary>
    /// One tutorial step, filled in the inspector. A step passes only when every keyBindsRequired
    /// flag is true (an empty list skips that test) and, if isActionRequired is set, actionComplete
    /// is true. instructionText and buttonID go to the tutorial UI, and voiceOver's length sets how
    /// long the coroutines wait before unmuting.
    /// </summary>
    [System.Serializable]
    public class Instructions
    {
        public string instructionText;
        public List<bool> keyBindsRequired;
        public bool instructionSetComplete;
        public bool isActionRequired;
        public bool actionComplete;
        public bool resetPosOnFail;
        public int buttonID;
        public AudioClip voiceOver;
    }

    public GameObject tutorialModeUI;
    public GameObject resetBarrierPrefab;
    public List<Instructions> instructions = new List<Instructions>();



    /// <summary>
    /// Index into instructions; it also picks the check method in CheckTutorialProgress (cases 0 to
    /// 7).
    /// </summary>
    int curInstruction;
    /// <summary>
    /// 0 = StartRound pending, 1 = start the first instruction, 2 = check progress each frame, 3 =
    /// finished; no case handles 3, so only the timers keep running.
    /// </summary>
    int curState;
    int numOfTutorials;
    /// <summary>
    /// False while a voice-over coroutine is waiting; the ring steps neither spawn rings nor pull
    /// the plane back until it is true.
    /// </summary>
    bool audioFinished;
    bool ringsSpawned;

    [System.NonSerialized]
    public AudioSource voiceOverAudio;

    pelsara_RingController ringOne;
    pelsara_RingController ringTwo;
    int ringsHit;

    float resetVelocity;
    /// <summary>
    /// Where ResetPosition puts the plane. StartTutorial takes it from the plane's pose,
    /// NextTutorial replaces it from step 3 on, and ring spawning sets it 30 units behind the first
    /// ring.
    /// </summary>
    Vector3 resetPosition = Vector3.zero;
    Quaternion resetRotation = Quaternion.identity;

    /// <summary>
    /// The reset point before NextTutorial's latest overwrite; ResetPosition falls back to it after
    /// more than 5 counted crashes.
    /// </summary>
    Vector3 prevResetPosition;
    float prevResetVelocity;
    Quaternion prevResetRotation;

    /// <summary>
    /// Set once the plane moves in the throttle step and cleared when altitude exceeds 10; while
    /// true, Update counts takeOffTimer down and shows the remaining seconds.
    /// </summary>
    bool isTakingOff;
    /// <summary>
    /// Set by NextTutorial after its one-second wait; step 5 passes only once this is true and the
    /// voice-over source has stopped.
    /// </summary>
    bool audioStartedPlaying;
    /// <summary>
    /// Chooses between pausing and only muting the plane during voice-over. NextTutorial increments
    /// curInstruction before its first wait, so Update checks the new step and sets this flag
    /// before Mute_Plane reads it. Steps 5 and 7 leave it unchanged and inherit the previous step's
    /// value.
    /// </summary>
    bool planeShouldBePaused;

    /// <summary>
    /// Counts only crashes that come while crashTimer is still running from the previous crash;
    /// NextTutorial resets it after each step's voice-over.
    /// </summary>
    int crashCount;
    int points;

    /// <summary>
    /// Seconds left before a take-off attempt is cut short and the plane is put back; refilled from
    /// takeOffTimerMax.
    /// </summary>
    float takeOffTimer = 12;
    float takeOffTimerMax = 12;

    /// <summary>
    /// Restarted at crashTimerMax (1 s) on each crash and counted down in Update.
    /// </summary>
    float crashTimer = 0;
    float crashTimerMax = 1;

    /// <summary>
    /// Accumulates the time the plane has been stationary in the landing step; any movement zeroes
    /// it.
    /// </summary>
    float landTimer;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Cases 0 and 1 each run once per round because they advance curState right away.
        // RestartRound sets it back to 0 to replay them.
        switch (curState)
        {
            case 0:
                StartRound();

                curState = curState + 1;
                break;

            case 1:
                StartCoroutine(StartTutorial());

                curState = curState + 1;
                break;

            case 2:
                if(curInstruction < numOfTutorials)
                {
                    CheckTutorialProgress();
                }
                else
                {
                    curState = curState + 1;
                }

                break;
        }

        // Decremented only while at or above zero, so it stops just below zero instead of running
        // down forever.
        if(crashTimer >= 0)
        {
            crashTimer -= pelsara_Main_Game.deltaTimeGamePlay;
        }


        // With 12 s left the text ends in "Time remaining: 12" (F0 rounds). At zero the plane is
        // reset and the timer refilled, but isTakingOff stays true, so the loop repeats until
        // AltitudeTutorial clears it.
        if (isTakingOff && takeOffTimer > 0)
        {
            takeOffTimer -= pelsara_Main_Game.deltaTimeGamePlay;

            pelsara_TutorialModeUI.instance.instructionText.text = instructions[curInstruction].instructionText + "Time remaining: " + takeOffTimer.ToString("F0");
        }
        else if (isTakingOff && takeOffTimer <= 0)
        {
            takeOffTimer = takeOffTimerMax;
            ResetPosition(false);
        }
    }

    /// <summary>
    /// Clears every step's flags and all round counters, destroys the current plane, and sets
    /// curState to 0 so the next Update calls StartRound again. StopAllCoroutines cancels any
    /// voice-over wait in progress.
    /// </summary>
    public void RestartRound()
    {
        //reset all tutorial variables

        for(int i = 0; i < instructions.Count; i++)
        {
            for(int y = 0; y < instructions[i].keyBindsRequired.Count; y++)
            {
                instructions[i].keyBindsRequired[y] = false;
            }
            instructions[i].instructionSetComplete = false;
            instructions[i].actionComplete = false;
        }

        if (Unity_AirplanePhysics.instance != null)
        {
            Unity_AirplanePhysics.instance.destroyPlane = true;
        }

        pelsara_PlaneSelectionUI.canOpenPlaneSelect = false;

        GameManager.instance.DestroyCurrentPlane();

        pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;

        pelsara_GlobalVariables.planeHasControl = false;

        curState = 0;
        curInstruction = 0;

        StopAllCoroutines();
        StopTutorial();

        points = 0;
        crashCount = 0;
        
        isTakingOff = false;

        takeOffTimer = takeOffTimerMax;

        ringsSpawned = false;
        ringsHit = 0;

        resetPosition = Vector3.zero;
        resetRotation = Quaternion.identity;

        prevResetPosition = Vector3.zero;
        prevResetRotation = Quaternion.identity;
    }

    /// <summary>
    /// Runs the current step's check, then decides whether the step has passed. Example: flags
    /// [true, false]: the loop sets instructionSetComplete to true, then to false and breaks, so
    /// the method returns early. On a pass, it hides the text, stops the running voice-over
    /// coroutine and starts NextTutorial. That coroutine increments curInstruction before its first
    /// yield, so on the next frame the new step is checked, not the passed one again.
    /// </summary>
    void CheckTutorialProgress()
    {
        //get correct set of instruction

        Instructions currentInstruction = instructions[curInstruction];

        //if the instruction doesn't require finishing a certain task then jump to checking if the whole instruction set is finished

        switch (curInstruction)
        {
            case 0:
                planeShouldBePaused = false;
                ChangeCameraInstruction();
                break;
            case 1:
                planeShouldBePaused = false;
                ThrottleTutorial();
                break;
            case 2:
                planeShouldBePaused = false;
                AltitudeTutorial();
                break;
            case 3:
                planeShouldBePaused = true;
                YawInstruction();
                break;
            case 4:
                planeShouldBePaused = true;
                TiltInstruction();
                break;
            case 5:
                // Assigned every frame, so actionComplete tracks the audio state rather than
                // latching.
                currentInstruction.actionComplete = Wait_For_Audio_Instruction();
                break;
            case 6:
                planeShouldBePaused = false;
                FlapsInstruction();
                break;
            
            case 7:
                LandingInstructions();
                break;

            default:
                break;

        }

        //check to see if all key presses have been done
        if (currentInstruction.keyBindsRequired.Count > 0)
        {
            for(int i = 0; i < currentInstruction.keyBindsRequired.Count; i++)
            {
                if (currentInstruction.keyBindsRequired[i] == true)
                {
                    currentInstruction.instructionSetComplete = true;
                }
                else
                {
                    currentInstruction.instructionSetComplete = false;
                    break;
                }

            }
        }

        //if the task hasn't been finished then exit
        if (currentInstruction.keyBindsRequired.Count > 0 && currentInstruction.instructionSetComplete == false)
        {
            return;
        }

        //if an action is required and hasn't been completed, exit

        if (currentInstruction.isActionRequired && currentInstruction.actionComplete == false)
        {
            return;
        }


        //go to next tutorial
        StopTutorial();
        StopAllCoroutines();
        StartCoroutine(NextTutorial());
    }

    /// <summary>
    /// Zeroes the plane's motion, except in step 6, where it sets a small nonzero velocity. It then
    /// places the plane at the reset point, or at the previous point raised 2 units once crashCount
    /// exceeds 5 past step 2. With wasCrash, a crash counts only if the last one was under
    /// crashTimerMax ago. Example: crashes at 0 s and 0.5 s: the second finds crashTimer at 0.5 and
    /// increments crashCount.
    /// </summary>
    public void ResetPosition(bool wasCrash)
    {
        Rigidbody planeRigid = Unity_AirplanePhysics.instance.m_Rigidbody;

        if(curInstruction != 6)
        {
            planeRigid.velocity = Vector3.zero;
            planeRigid.angularVelocity = Vector3.zero;

            planeRigid.rotation = Quaternion.identity;
        }
        else
        {
            planeRigid.velocity = new Vector3(0.11f, 0.11f, 0.11f);
            planeRigid.angularVelocity = new Vector3(0.11f, 0.11f, 0.11f);

            planeRigid.rotation = Quaternion.identity;
        }




        if(crashCount > 5 && curInstruction > 2)
        {
            planeRigid.position = prevResetPosition + new Vector3(0, 2, 0);
            planeRigid.rotation = prevResetRotation;
        }
        else
        {
            planeRigid.position = resetPosition;
            planeRigid.rotation = resetRotation;
        }

        if (wasCrash)
        {
            if (crashTimer > 0)
            {
                crashCount++;
            }
            crashTimer = crashTimerMax;
        }

    }

    /// <summary>
    /// Expects at least one key flag. The first flag is set, and the player gets control, only once
    /// the plane camera is active.
    /// </summary>
    void ChangeCameraInstruction()
    {
        Instructions instruction = instructions[curInstruction];

        if (pelsara_Camera_Controller.isPlaneCamera)
        {
            instruction.keyBindsRequired[0] = true;

            pelsara_GlobalVariables.planeHasControl = true;
        }
    }

    void ThrottleTutorial()
    {
        Instructions instruction = instructions[curInstruction];

        // Any speed above 0.3 counts as starting the take-off and starts the countdown shown by
        // Update.
        if (Unity_AirplanePhysics.instance.m_Rigidbody.velocity.magnitude > 0.3f)
        {
            isTakingOff = true;
            instruction.actionComplete = true;
            
        }
    }

    void AltitudeTutorial()
    {
        Instructions instruction = instructions[curInstruction];
        //get altitude

        if (Unity_AirplanePhysics.instance.Altitude > 10)
        {
            instruction.actionComplete = true;
            isTakingOff = false;
        }
    }

    /// <summary>
    /// Expects at least two key flags. The right shoulder held outside menus sets the first, and
    /// any nonzero right-stick Y sets the second. Altitude above 10 completes the action.
    /// </summary>
    void TakeOffTutorial()
    {
        Instructions instruction = instructions[curInstruction];

        if(pelsara_GlobalVariables.controllerButtonRightShoulderHeld && !pelsara_UI.inMenu)
        {
            instruction.keyBindsRequired[0] = true;
        }

        if (pelsara_GlobalVariables.controllerStickRightValueY != 0)
        {
            instruction.keyBindsRequired[1] = true;
        }

        if (Unity_AirplanePhysics.instance.Altitude > 10)
        {
            instruction.actionComplete = true;
            isTakingOff = false;
        }
    }

    /// <summary>
    /// A 2-unit sphere cast up to 70 units ahead decides whether rings may spawn. While none exist,
    /// a hit on anything but terrain ends this frame early, so rings are not placed in front of an
    /// obstacle; no hit or a terrain hit lets it go on. Once the voice-over ends, rings spawn with
    /// side offset 2, and the reset point goes 30 units behind the first ring, facing the second.
    /// The plane is pulled back when it strays over 65 units from that point, unless crashCount
    /// exceeds 5. Two ring hits complete the step and clear ringsSpawned, so the next step spawns
    /// fresh rings.
    /// </summary>
    void YawInstruction()
    {
        Rigidbody planeRigid = Unity_AirplanePhysics.instance.m_Rigidbody;
        RaycastHit hit;

        float sphereCastLength = 70;

        //checks to see if the plane is near rings!
        if (Physics.SphereCast((planeRigid.position + planeRigid.transform.forward * 2), 2f, planeRigid.transform.forward, out hit, sphereCastLength))
        {
            //there is something to collide with
            //if there are no rings, check to see if we collided with the ground or what we collided with
            if(ringsSpawned == false)
            {
                if(hit.collider.gameObject.tag == pelsara_Strings.terrainTag)
                {
                    //spawn rings here since we can't find any rings
                }
                else
                {
                    //don't spawn rings we can just end the raycast here
                    return;
                }
            }
        }

        pelsara_Tutorial.Instructions currentInstruction = instructions[curInstruction];

        if (!ringsSpawned && audioFinished)
        {
            int difficultyFactor = 2;

            SpawnRings(difficultyFactor);

            Vector3 ringPosition = ringOne.mainTransform.position;
            Vector3 ringForwardPosition = ringOne.mainTransform.forward;

            resetPosition = ringPosition + ringForwardPosition * -30;

            resetRotation = Quaternion.LookRotation(ringTwo.mainTransform.position - ringOne.mainTransform.position, Vector3.up);
        }

        if (crashCount <= 5 && audioFinished && Vector3.Distance(Unity_AirplanePhysics.instance.m_Rigidbody.position, resetPosition) > 65)
        {
            ResetPosition(false);
        }

        if (ringsHit == 2)
        {
            currentInstruction.actionComplete = true;

            ringsHit = 0;
            ringsSpawned = false;
        }
    }

    /// <summary>
    /// Same flow as YawInstruction, but with a 4-unit sphere radius and a side offset of 4, which
    /// spreads the two rings further apart.
    /// </summary>
    void TiltInstruction()
    {
        Rigidbody planeRigid = Unity_AirplanePhysics.instance.m_Rigidbody;
        RaycastHit hit;

        float sphereCastLength = 70;

        //checks to see if the plane is near rings!
        if (Physics.SphereCast((planeRigid.position + planeRigid.transform.forward * 2), 4f, planeRigid.transform.forward, out hit, sphereCastLength))
        {
            //there is something to collide with
            //if there are no rings, check to see if we collided with the ground or what we collided with
            if (ringsSpawned == false)
            {
                if (hit.collider.gameObject.tag == pelsara_Strings.terrainTag)
                {
                    //spawn rings here since we can't find any rings
                }
                else
                {
                    //don't spawn rings we can just end the raycast here
                    return;
                }
            }
        }

        pelsara_Tutorial.Instructions currentInstruction = instructions[curInstruction];

        if (!ringsSpawned && audioFinished)
        {
            int difficultyFactor = 4;

            SpawnRings(difficultyFactor);

            Vector3 ringPosition = ringOne.mainTransform.position;
            Vector3 ringForwardPosition = ringOne.mainTransform.forward;

            resetPosition = ringPosition + ringForwardPosition * -30;

            resetRotation = Quaternion.LookRotation(ringTwo.mainTransform.position - ringOne.mainTransform.position, Vector3.up);
        }

        if (crashCount <= 5 && audioFinished && Vector3.Distance(Unity_AirplanePhysics.instance.m_Rigidbody.position, resetPosition) > 65)
        {
            ResetPosition(false);
        }

        if (ringsHit == 2)
        {
            currentInstruction.actionComplete = true;

            ringsHit = 0;
            ringsSpawned = false;
        }
    }

    /// <summary>
    /// True only after NextTutorial has started the clip and the shared voice-over source has
    /// stopped. This keeps step 5 from passing during the one-second gap before the clip plays.
    /// </summary>
    bool Wait_For_Audio_Instruction()
    {
        if (audioStartedPlaying == true && pelsara_VoiceOver.instance.mainAudio.isPlaying == false)
        {
            return true;
        }
        else
            return false;
    }

    void LandingInstructions()
    {
        Instructions instruction = instructions[curInstruction];

        Vector3 planeVelocity = Unity_AirplanePhysics.instance.m_Rigidbody.velocity;

        // Each velocity component must lie within ±0.001 for over 0.5 s in total. Example: with a
        // 0.1 s game-play delta, the sixth still frame passes 0.5 and scores 20 points.
        if(planeVelocity.x < 0.001f && planeVelocity.x > -0.001f && planeVelocity.y < 0.001f && planeVelocity.y > -0.001f && planeVelocity.z < 0.001f && planeVelocity.z > -0.001f)
        {
            landTimer += pelsara_Main_Game.deltaTimeGamePlay;
            if(landTimer > 0.5f)
            {
                instruction.actionComplete = true;

                points += 20;

                pelsara_TutorialModeUI.instance.score.text = points.ToString();

                landTimer = 0;
            }
        }
        else
        {
            landTimer = 0;
        }

    }

    void FlapsInstruction()
    {
        Instructions instruction = instructions[curInstruction];

        // Exact float equality, so only a flap position of exactly 1.0 passes. landTimer is
        // cleared so the landing step starts timing from zero.
        if(Unity_AirplanePhysics.instance.FlapsPosition == 1.0f)
        {
            landTimer = 0;
            instruction.actionComplete = true;
        }
    }

    /// <summary>
    /// Called when a ring is flown through; each hit adds 10 points, and the ring steps complete at
    /// two hits.
    /// </summary>
    public void RingHit()
    {
        ringsHit = ringsHit + 1;

        points += 10;

        pelsara_TutorialModeUI.instance.score.text = points.ToString();
    }

    /// <summary>
    /// In any game mode other than tutorial it disables this component, so Update stops and the
    /// state machine never runs. Otherwise it reuses race-course rings 1 and 2 as tutorial rings,
    /// parked at y = -200 until spawned, and hides ring 0 and every ring from index 3 up. The rings
    /// array therefore needs at least three entries.
    /// </summary>
    public void StartRound()
    {
        if (pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial)
        {
            enabled = false;
            return;
        }

        numOfTutorials = instructions.Count;

        ringOne = pelsara_RaceCourse.instance.rings[1].GetComponent<pelsara_RingController>();
        ringTwo = pelsara_RaceCourse.instance.rings[2].GetComponent<pelsara_RingController>();

        ringOne.Set_Position(new Vector3(0, -200, 0), Quaternion.identity);
        ringTwo.Set_Position(new Vector3(0, -200, 0), Quaternion.identity);

        pelsara_RaceCourse.instance.rings[0].gameObject.SetActive(false); //Hide starting ring

        for (int i = 3; i < pelsara_RaceCourse.instance.rings.Length; i++) //Hide everything except first 3 rings
            pelsara_RaceCourse.instance.rings[i].gameObject.SetActive(false);

        // The score line just below reads pelsara_TutorialModeUI.instance right after Instantiate,
        // so a freshly created UI must set that reference during its own Awake.
        if(pelsara_TutorialModeUI.instance == null)
        {
            Instantiate(tutorialModeUI, pelsara_UI.instance.transform);
        }
        else if(pelsara_TutorialModeUI.instance.gameObject.activeSelf == false)
        {
            pelsara_TutorialModeUI.instance.gameObject.SetActive(true);
        }     


        pelsara_TutorialModeUI.instance.score.text = points.ToString();

        Instantiate(resetBarrierPrefab); // flying into the barrier puts the plane back (pelsara_TutorialBarrier)

        pelsara_PlaneSelectionUI.Select_Plane_Manually(0);
    }

    /// <summary>
    /// Hides the tutorial UI instead of destroying it; StartRound reactivates it on the next
    /// tutorial round.
    /// </summary>
    private void OnDestroy()
    {
        if (pelsara_TutorialModeUI.instance != null)
        {
            pelsara_TutorialModeUI.instance.gameObject.SetActive(false);
        }
        instance = null;
    }

    //tutorial instructions --------------------------------

    IEnumerator StartTutorial()
    {
        // Takes control away until the camera step grants it, and saves the plane's current pose
        // as the first reset point. After 1 s it shows the first instruction and plays its clip
        // with the plane muted or paused. audioFinished is set only after a wait of the clip's
        // length.
        planeShouldBePaused = false;

        //assign variables
        AudioClip voiceOver = instructions[curInstruction].voiceOver;

        audioFinished = false;

        pelsara_GlobalVariables.planeHasControl = false;

        Rigidbody planeRigid = Unity_AirplanePhysics.instance.m_Rigidbody;

        resetPosition = planeRigid.position;
        resetRotation = planeRigid.rotation;


        //start code

        yield return new WaitForSeconds(1); // Start Tutorial after 1 second

        pelsara_TutorialModeUI.instance.ShowInstructions(instructions[curInstruction].instructionText, instructions[curInstruction].buttonID);

        Mute_Plane();

        pelsara_VoiceOver.Play_Clip(voiceOver, 4);

        yield return new WaitForSeconds(voiceOver.length);

        UnMutePlane();

        audioFinished = true;
    }

    /// <summary>
    /// Advances the index before the first yield and then reads instructions at the new index, so
    /// it must not run past the last instruction. When the new step is the last one, Quit runs once
    /// its clip ends. From step 3 on, the old reset point moves to prev, and the plane's current
    /// position becomes the new one. The new rotation keeps the plane's yaw, takes -10 degrees
    /// about X and drops roll.
    /// </summary>
    IEnumerator NextTutorial()
    {
        audioFinished = false;

        pelsara_VoiceOver.Stop_Playing();

        audioStartedPlaying = false;
        curInstruction = curInstruction + 1;

        Rigidbody rigid = Unity_AirplanePhysics.instance.m_Rigidbody;

        AudioClip voiceOver = instructions[curInstruction].voiceOver;

        yield return new WaitForSeconds(1);

        audioStartedPlaying = true;
        
        Mute_Plane();

        pelsara_VoiceOver.Play_Clip(voiceOver, 4);

        pelsara_TutorialModeUI.instance.ShowInstructions(instructions[curInstruction].instructionText, instructions[curInstruction].buttonID);

        yield return new WaitForSeconds(voiceOver.length);

        UnMutePlane();

        audioFinished = true;

        crashCount = 0;

        if(curInstruction == numOfTutorials - 1)
        {
            Quit();
        }

        if(curInstruction > 2)
        {
            prevResetPosition = resetPosition;
            prevResetRotation = resetRotation;

            Quaternion rotation = Quaternion.Euler(-10, rigid.rotation.eulerAngles.y, 0);

            resetPosition = rigid.position;
            resetRotation = rotation;
        }
    }

    /// <summary>
    /// planeShouldBePaused picks a full pause for the steps that set it and mute-only otherwise;
    /// UnMutePlane reverses the same choice.
    /// </summary>
    void Mute_Plane()
    {
        if (pelsara_Vehicle_Airplane.instance != null)
        {
            if (planeShouldBePaused)
            {
                pelsara_Vehicle_Airplane.instance.Pause_Airplane(false);
            }
            else
            {
                pelsara_Vehicle_Airplane.instance.Set_Mute_Status(true);
            }
        }
    }

    void UnMutePlane()
    {
        if (pelsara_Vehicle_Airplane.instance != null)
        {
            if (planeShouldBePaused)
            {
                pelsara_Vehicle_Airplane.instance.Resume_Airplane(false);
            }
            else
            {
                pelsara_Vehicle_Airplane.instance.Set_Mute_Status(false);
            }
        }
    }

    void StopTutorial()
    {
        pelsara_TutorialModeUI.instance.HideInstructions();
    }

    /// <summary>
    /// Places the two rings 35 and 55 units ahead along the plane's forward, pushed to opposite
    /// sides by difficultyFactor. Example: plane at the origin facing +Z with factor 2: side*2 =
    /// (2, 0, -0.8), left ring at (2, 0, 34.2), right ring at (-2, 0, 55.8). Both start at the
    /// plane's height, and their rotation keeps the plane's yaw and roll but drops pitch.
    /// </summary>
    void SpawnRings(int difficultyFactor)
    {
        Rigidbody planeRigid = Unity_AirplanePhysics.instance.m_Rigidbody;

        Vector3 planePos = planeRigid.position;
        Vector3 planeForward = planeRigid.transform.forward;

        Vector3 side = new Vector3(1f, 0f, -0.4f);

        Vector3 leftRingPos = new Vector3(planePos.x + planeForward.x * 35 + side.x * difficultyFactor, planePos.y, planePos.z + planeForward.z * 35 + side.z * difficultyFactor);
        Vector3 rightRingPos = new Vector3(planePos.x + planeForward.x * 55 + -side.x * difficultyFactor, planePos.y, planePos.z + planeForward.z * 55 + -side.z * difficultyFactor);

        Vector3 leftRingCheckedGround = CheckGround(leftRingPos, difficultyFactor); // Checking for distance from ground to place rings at appropriate height!
        Vector3 rightRingCheckedGround = CheckGround(rightRingPos, difficultyFactor);

        Vector3 planeRot = planeRigid.rotation.eulerAngles;
        Quaternion ringRot = Quaternion.Euler(0, planeRot.y, planeRot.z);

        ringOne.Show_Ring();
        ringOne.Set_Position(leftRingCheckedGround, ringRot);

        ringTwo.Show_Ring();
        ringTwo.Set_Position(rightRingCheckedGround, ringRot);

        ringsSpawned = true;
    }

    Vector3 CheckGround(Vector3 pos, int difficulty)
    {
        RaycastHit ray;
        // A position with ground directly below is left as is. With nothing below, it casts from
        // 1000 units up and puts the ring 2.1 units above the hit; if that also misses, the
        // position stays unchanged.
        if (!Physics.Raycast(new Ray(pos, Vector3.down), out ray)) // If there is no ground below, cast down from high above and place the ring just over the ground
        {
            if (Physics.Raycast(new Ray(pos + Vector3.up * 1000, Vector3.down), out ray))
            {
                pos = ray.point + new Vector3(0f, 2.1f, 0f);
            }
        }

        return pos;
    }

    #region Quit

    /// <summary>
    /// Quits competition.
    /// </summary>
    void Quit()
    {
        // Awards the round's points before the scene switch tears down this object.
        pelsara_RCAC_Specific.instance.AwardPoints(points);

        pelsara_TutorialModeUI.instance.HideInstructions();

        pelsara_UI.instance.Loading_Level();

        SceneSwitcher.instance.SwitchToScene(pelsara_GlobalVariables.scene_Main_Menu);
    }

    #endregion



}
