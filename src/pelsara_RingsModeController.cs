/*
 * Runs the rings game mode as a per-frame state machine: it resets, waits for plane selection,
 * counts down a warmup, runs live play, scores the round and shows a results popup, then reopens
 * plane selection for another round. Flying through a ring calls RingTriggered, which adds points
 * and flags that a ring is needed. The next Update places it ahead of the plane through
 * Create_New_Ring and CreateTarget, with spread, distance and size moving from roundStart toward
 * roundEnd as play time grows. Race-course rings 1 and 2 take turns as the target. timeToNextRing
 * is the round clock: each placed ring adds time, and the round ends when it runs out or the plane
 * crashes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MelriVia;

public class pelsara_RingsModeController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static methods reach all their state through it,
    /// so it must be set before they are called.
    /// </summary>
    public static pelsara_RingsModeController instance;

    public GameObject[] rings;

    public GameObject ringsModeUI;

    /// <summary>
    /// Whole seconds counted down after the player is ready, while plane control is off.
    /// </summary>
    public int warmupTime = 5;

    /// <summary>
    /// Starting value of timer, so the difficulty blend in Create_New_Ring begins at 0 rather than
    /// this being the round length.
    /// </summary>
    public float roundTime = 10f;

    //reuqired score to beat level
    public int requiredScore = 100;

    public int scorePerTarget = 100;

    /// <summary>
    /// Points added per ring for each whole second left on the countdown.
    /// </summary>
    public int scorePerSecondRemaining = 2;

    public float timePenalty = 5f;

    /// <summary>
    /// When the plane is farther than this from the player object, the next ring's direction is
    /// steered instead of random.
    /// </summary>
    public float spawnRadius = 70f;

    /// <summary>
    /// Seconds of play until the roundEnd settings apply in full; it is inverted once in Awake, so
    /// later changes have no effect.
    /// </summary>
    public float timeUntilHardCoreDifficulty = 10f;

	/// <summary>
	/// Added to the countdown for every ring actually placed.
	/// </summary>
	public float timeAddedForRing = 5f;

    public LayerMask mask;

    [Header("Round start settings")]
    [Space(10)]
    public GameSettings roundStart;

    [Header("Hardcore settings")]
    [Space(10)]
    public GameSettings roundEnd;

    //Round timer
    [System.NonSerialized] public float  timer;

    //Time until next ring should appear
    [System.NonSerialized] public float timeToNextRing;

    //Flag for ending round early
    bool quitRound = false;
    bool winner = false;

	/// <summary>
	/// Current step of the Update machine, idling at MAINT_STEP_INTIALIZING until StartRound moves
	/// it on.
	/// </summary>
	byte currentState = MAINT_STEP_INTIALIZING;
	float stateTimer = 0f;

	/// <summary>
	/// Reciprocal of timeUntilHardCoreDifficulty, used to turn elapsed play time into a 0 to 1
	/// blend.
	/// </summary>
	float inverseDifficulty;

    GameObject ringsHolder;

    /// <summary>
    /// Scale captured from ring 1 in StartRound; ResetSize gives it back to every ring but ring 0,
    /// which has its own initialStartSize.
    /// </summary>
    Vector3 initialRingSize;

	Vector3 initialStartSize;

    bool introPlayed = false;

    /// <summary>
    /// The shrink check runs after the hit count is raised, so a value of 5 shrinks the rings at
    /// hits 5, 10, 15 and so on.
    /// </summary>
    public int ringsReqToReduce = 5;

    /// <summary>
    /// Spinning starts at hit 8, and every further multiple of 8 raises rotationRate by 0.2.
    /// </summary>
    public int ringsReqToSpin = 8;

    /// <summary>
    /// Cleared after results and in Restart_Round, but StartRound leaves it as it is.
    /// </summary>
    int ringsHit = 0;

    Vector3 initialRingPosition;

    Vector3 spinPosition;

	/// <summary>
	/// Speed factor for SpinRing; it starts at 1 and only ever increases here.
	/// </summary>
	float rotationRate = 1f;

	bool rotate = false;

    //Stat tracking
    public static int points = 0,
                targetsMissed = 0;

    //target that will be toggled through by player
    int ring = 1;

    /// <summary>
    /// Played once, two seconds into the first round, guarded by a global flag.
    /// </summary>
    public AudioClip introSound;

    public AudioClip winSound;

    /// <summary>
    /// Set by RingTriggered and cleared only when CreateTarget places a ring, so a blocked
    /// placement is retried with a new random direction on the next frame.
    /// </summary>
    bool needToCreateRing = false;

    Transform lastRingHit;

    /// <summary>
    /// Caches the inverse difficulty before any Update can use it.
    /// </summary>
    void Awake()
    {
		instance = this;

		currentState = MAINT_STEP_INTIALIZING;

		inverseDifficulty = 1f / timeUntilHardCoreDifficulty;
    }

	/// <summary>
	/// StartRound runs one frame after the course object is cached.
	/// </summary>
	IEnumerator Start()
    {
        ringsHolder = pelsara_RaceCourse.instance.gameObject;

        yield return null;

        StartRound();
        
	}

	/// <summary>
	/// The values step by one, so most states move on with currentState++. Value 8 has no name and
	/// is handled as MAINT_STEP_WAIT_UI_CANCEL + 1, and 255 is the idle value.
	/// </summary>
	const byte MAINT_STEP_INTIALIZING = 255,
					MAINT_STEP_SPAWN_TARGET_CHAIN = 0,
					MAINT_STEP_WAIT_TO_START = 1,
					MAINT_STEP_WAIT_WARMUP_TIME = 2,
					MAINT_STEP_START_ROUND = 3,
					MAINT_STEP_UPDATE = 4,
					MAINT_STEP_FINISH_ROUND = 5,
					MAINT_STEP_END_UI = 6,
					MAINT_STEP_WAIT_UI_CANCEL = 7,
                    MAINT_STEP_REOPEN_PLANE_SELECT = 9;

    void Update()
    {
	    switch(currentState)
	    {
			//-----------------------------------------
            //Not initialized - we don't know the active state yet.
			//-----------------------------------------
            case MAINT_STEP_INTIALIZING:

			break;

			//-----------------------------------------
			//Spawn target chain
			//-----------------------------------------
			case MAINT_STEP_SPAWN_TARGET_CHAIN:

				StartTargetChain();

				currentState++;

			break;

			//-----------------------------------------
			//wait for player to be ready
			//-----------------------------------------
			case MAINT_STEP_WAIT_TO_START:

			// Waits on the selection screen's static ready flag, which StartRound clears.
			if (pelsara_PlaneSelectionUI.isReady)
			{
				stateTimer = (float)warmupTime;
				currentState++;

                // The round opens with 60 seconds on the countdown, and control is taken away for
                // the warmup.
                timeToNextRing = 60f;
                pelsara_GlobalVariables.planeHasControl = false;
			}

			break;

		//-----------------------------------------
		//Wait for countdown timer
		//-----------------------------------------
		case MAINT_STEP_WAIT_WARMUP_TIME:

			// The warmup display rounds to whole seconds, so 4.3 shows "4" and 4.6 shows "5".
			stateTimer -= pelsara_Main_Game.deltaTimeGamePlay;

			if (stateTimer <= 0f)
			{
				currentState++;
                stateTimer = 1f;

                pelsara_GenericUI.instance.timer.text = "GO!";
			}
			else
                pelsara_GenericUI.instance.timer.text = "Warmup: " + stateTimer.ToString("F0");

			break;

			//-----------------------------------------
			//Start Round
			//-----------------------------------------
			case MAINT_STEP_START_ROUND:
                winner = false;
                // The target's position is captured as the pivot that SpinRing turns around.
                initialRingPosition = pelsara_RaceCourse.instance.rings[ring].transform.position;
				rotate = false;
                currentState++;
                pelsara_GlobalVariables.planeHasControl = true;
                needToCreateRing = false;
			break;

			//-----------------------------------------
			//Round Updates
			//-----------------------------------------
			case MAINT_STEP_UPDATE:

                // A ring flagged by RingTriggered is placed before this frame's countdown.
                if(needToCreateRing)
                    Create_New_Ring();


                //Track timer
                timeToNextRing -= pelsara_Main_Game.deltaTimeGamePlay;

                if (timeToNextRing <= 0f)
                {
                    // The win is decided when the countdown expires: with requiredScore 100,
                    // exactly 100 points wins and earns the achievement.
                    winner = points >= requiredScore;
                    if(winner)
                        GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, (int)Achievements.ringsMod);
                    currentState++;
                }
				pelsara_GenericUI.instance.score.text = points.ToString();
				pelsara_GenericUI.instance.timer.text = timeToNextRing.ToString("0");
                // timer grows from roundTime and drives the difficulty blend in Create_New_Ring.
                timer += pelsara_Main_Game.deltaTimeGamePlay;

                //Rotate ring if ready
                if (rotate)
                    SpinRing();

				//Early ending of round
				if (quitRound)
				{
                    pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;
                    currentState = MAINT_STEP_INTIALIZING;
					//Just start round over with no penalty
					StartRound();
				}

			break;

			//-----------------------------------------
			//Round is finished - give points and call UI etc.
			//-----------------------------------------
			case MAINT_STEP_FINISH_ROUND:

                currentState++;

			break;

			//-----------------------------------------
			//--Call UI, Setup Reload Stars and save functionality
			//-----------------------------------------
			case MAINT_STEP_END_UI:

			// Zeroing the timer lets the next state show the results on its first frame.
			stateTimer = 0f;

				if (pelsara_Vehicle_Airplane.instance != null)
					pelsara_Vehicle_Airplane.instance.Hide_Plane_After_Round_Over();

                pelsara_PlaneSelectionUI.canOpenPlaneSelect = false;

                currentState++;

			break;

			//-----------------------------------------
			//Wait
			//-----------------------------------------
			case MAINT_STEP_WAIT_UI_CANCEL:

				stateTimer -= pelsara_Main_Game.deltaTimeGamePlay;

				if (stateTimer <= 0f)
				{
                    pelsara_Stars.instance.CheckRingReqs(points);

                    // The results add a next-star line only while a further star is still within
                    // reach.
                    if (pelsara_Stars.instance.scoreToNextStar > 0f)
                        pelsara_GenericUI.instance.FinalRoundPopup("Score:\nStars:\nScore For Next Star:\n", points.ToString() + "\n" + pelsara_Stars.instance.ringsStars.ToString() + "\n" + pelsara_Stars.instance.scoreToNextStar.ToString());
                    else
                        pelsara_GenericUI.instance.FinalRoundPopup("Score:\nStars:", points.ToString() + "\n" + pelsara_Stars.instance.ringsStars.ToString());
                    stateTimer = 5f;
                    

                    ResetSize();

                    ringsHit = 0;
					rotate = false;

			        if(winner)
		                pelsara_VoiceOver.Play_Clip(winSound, 4f);
		                
                    pelsara_RCAC_Specific.instance.AwardPoints(points);
                    
                    currentState++;
                    // Only a valid player index switches the board to the scene's second
                    // leaderboard and registers the score.
                    if(pelsara_GlobalVariables.controllingPlayerIndex > -1)
                  {
                        pelsara_Leaderboards.instance.currentLeaderBoard = pelsara_Scene_Info.instance.sceneInfo.leaderBoards[1];
                        pelsara_Leaderboards.instance.Register_New_High_Score((byte)pelsara_GlobalVariables.controllingPlayerIndex, points);
                   }
                }

				break;

			// Destroys the plane, reopens selection, and StartRound then moves the machine back to
			// spawning rings.
			case MAINT_STEP_REOPEN_PLANE_SELECT:

                    if (Unity_AirplanePhysics.instance != null)
                        Unity_AirplanePhysics.instance.destroyPlane = true;

                    pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;
					GameManager.instance.DestroyCurrentPlane();
                    pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;
                    pelsara_PlaneSelectionUI.Show_PlaneSelection();
					currentState++;
                    StartRound();

				break;

			// The results popup stays up, marking a window open each frame, until back, B, Escape
			// or a close request arrives while no menu is in front.
			case MAINT_STEP_WAIT_UI_CANCEL + 1:
                
				pelsara_UI.windowIsOpen = true;

				if(pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape) || pelsara_GenericUI.instance.needToClose)
				{
				if(!pelsara_UI.inMenu)
				{
						pelsara_GenericUI.instance.FinalRoundPopdown();
						stateTimer = 0.5f;
						currentState++;
				}
				}


                break;
	}
    }

	void SpinRing()
    {
		// Rolls the ring in its own plane around a point 0.5 above its captured position, at 100
		// times rotationRate degrees per second of gameplay time.
		pelsara_RaceCourse.instance.rings[ring].transform.RotateAround (new Vector3(initialRingPosition.x, initialRingPosition.y + 0.5f, initialRingPosition.z), -pelsara_RaceCourse.instance.rings[ring].transform.forward, 100f * rotationRate * pelsara_Main_Game.deltaTimeGamePlay);
	}

    void OnDestroy()
    {
        // Hides and deactivates the shared UI so it doesn't stay on screen once this controller is
        // gone.
        if(pelsara_GenericUI.instance != null)
        {
            pelsara_GenericUI.instance.HideNotice();
            pelsara_GenericUI.instance.gameObject.SetActive(false);
        }
        instance = null;
    }

    /// <summary>
    /// Jumps straight to the reopen step, so the next Update discards the plane and restarts
    /// without showing results.
    /// </summary>
    public void Restart_Round()
    {
		currentState = MAINT_STEP_REOPEN_PLANE_SELECT;

	ResetSize();

	pelsara_GenericUI.instance.HideNotice();

	ringsHit = 0;
	}

    /// <summary>
    /// Forcing the countdown below zero in the update step ends the round on the next frame through
    /// the normal win check and results path, even when it is called during warmup.
    /// </summary>
    public static void Plane_Crashed()
    {
        instance.timeToNextRing = -1f;
        instance.currentState = MAINT_STEP_UPDATE;
    }

    /// <summary>
    /// Outside rings mode the component disables itself and stays off. Otherwise it cancels game
    /// coroutines, reopens plane selection, zeroes the stats, makes sure the UI exists and is
    /// visible, and starts the machine at spawning rings.
    /// </summary>
    void StartRound()
    {
        needToCreateRing = false;

        if (pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeRings)
        {
            this.enabled = false;
            return;
        }

        GameManager.instance.Cancel_CoRoutines();

        pelsara_PlaneSelectionUI.isReady = false;
        pelsara_PlaneSelectionUI.Show_PlaneSelection();

        points = 0;
        targetsMissed = 0;

        // The lines after this read pelsara_GenericUI.instance, so the instantiated prefab must
        // set that instance as it is created.
        if (pelsara_GenericUI.instance == null)
            Instantiate(ringsModeUI, pelsara_UI.instance.transform);
        else
        {
            if (!pelsara_GenericUI.instance.gameObject.activeSelf)
            {
                pelsara_GenericUI.instance.HideNotice();
                pelsara_GenericUI.instance.gameObject.SetActive(true);
            }
        }

        // Sizes captured here are the ones ResetSize restores.
        initialRingSize = pelsara_RaceCourse.instance.rings[1].transform.localScale;
		initialStartSize = pelsara_RaceCourse.instance.rings[0].transform.localScale;

        timer = roundTime;

        if (Unity_AirplanePhysics.instance != null)
            Unity_AirplanePhysics.instance.destroyPlane = true;

        pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;

        pelsara_GenericUI.instance.score.text = "0";
        pelsara_GenericUI.instance.timer.text = "-:-";

		quitRound = false;
		currentState = MAINT_STEP_SPAWN_TARGET_CHAIN;

        if(!pelsara_GlobalVariables.ringsAudioPlayed)
        {
	        StartCoroutine(StartGameAudio());
	        pelsara_GlobalVariables.ringsAudioPlayed = true;
	    }
    }

    void StartTargetChain()
    {
        pelsara_RaceCourse.instance.Hide_Rings();
        pelsara_RaceCourse.instance.Show_First_Ring();
    }

    /// <summary>
    /// The plane's position in the ring's local space with z dropped gives its offset across the
    /// ring's opening. Scaled, this becomes a proximity that adds up to 1 to the multiplier: dead
    /// centre gives 2, a local offset of 0.23 gives about 1.5, and beyond about 0.46 the multiplier
    /// stays 1.
    /// </summary>
    public static void RingTriggered(Transform ring, bool hit = true)
    {
        float bonusMultiplier = 1f;

        //Award points
        if (pelsara_Vehicle_Airplane.instance != null && pelsara_RaceCourse.instance != null)
        {
            Vector3 tempPoint = ring.InverseTransformPoint(pelsara_Vehicle_Airplane.instance.mainTransform.position);
            tempPoint.z = 0f;

            float totalProximity = tempPoint.magnitude * 2.174433f;
            bonusMultiplier += (totalProximity) < 1d ? 1f - totalProximity : 0;
        }

        // For example, 100 per ring times 1.5 gives 150, plus 2 times floor(12.7) gives 24, for
        // 174 points.
        points += (int)(instance.scorePerTarget * bonusMultiplier) + (instance.scorePerSecondRemaining * Mathf.FloorToInt(instance.timeToNextRing));
        instance.lastRingHit = ring;
        instance.needToCreateRing = true;

        instance.ringsHit++;
        // Achievements fire only on exactly the 10th and 20th hit.
        if (instance.ringsHit == 10)
            GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, (int)Achievements.ringTime1);
        else if (instance.ringsHit == 20)
            GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, (int)Achievements.ringTime2);
    }

    /// <summary>
    /// The blend index is elapsed play divided by timeUntilHardCoreDifficulty, clamped to 0 to 1:
    /// with roundTime 10 and a difficulty time of 10, timer 15 gives 0.5 and timer 25 or more gives
    /// 1. The direction is a random pitch and yaw within the blended limits, taken relative to the
    /// last ring hit.
    /// </summary>
    void Create_New_Ring()
    {
        Transform target = pelsara_Vehicle_Airplane.instance.mainTransform;

        float index = Mathf.Min(Mathf.Max(0f, instance.timer - instance.roundTime) * instance.inverseDifficulty, 1f);

        float d = Vector3.Distance(PlayerObjectController.instance.mainTransform.position, target.position);
        float xAngle = Mathf.Lerp(instance.roundStart.maxAngleOffset, instance.roundEnd.maxAngleOffset, index);
        float yAngle = Mathf.Lerp(instance.roundStart.maxYAngleOffset, instance.roundEnd.maxYAngleOffset, index);

        Vector3 randomRotatedDirection = Quaternion.Euler(Random.Range(-yAngle, yAngle), Random.Range(-xAngle, xAngle), 0) * Vector3.forward;
        
        // Beyond spawnRadius the direction is fixed instead: full pitch, and twice the yaw limit
        // to the side given by the sign of the angle between the plane-to-player vector and the
        // last ring's forward.
        if(d > instance.spawnRadius)
        {
            float angleFromTarget = AngleSigned(target.position - PlayerObjectController.instance.mainTransform.position, lastRingHit.transform.forward, Vector3.up);
            randomRotatedDirection = Quaternion.Euler(yAngle, xAngle * (angleFromTarget >= 0f ? 2f : -2f), 0) * Vector3.forward;
        }

        Vector3 randomRotatedDirectionWorld = lastRingHit.TransformDirection(randomRotatedDirection);
        randomRotatedDirectionWorld.Normalize();

        float minDistanceFromPlayer = Mathf.Lerp(instance.roundStart.minDistanceFromPlayer, instance.roundEnd.minDistanceFromPlayer, index);
        float maxDistanceFromPlayer = Mathf.Lerp(instance.roundStart.maxDistanceFromPlayer, instance.roundEnd.maxDistanceFromPlayer, index);

        float minRingRadius = Mathf.Lerp(instance.roundStart.minRingRadius, instance.roundEnd.minRingRadius, index);
        float maxRingRadius = Mathf.Lerp(instance.roundStart.maxRingRadius, instance.roundEnd.maxRingRadius, index);

        // Distance and radius are drawn uniformly between the blended limits.
        float distanceFromPlayer = Random.Range(minDistanceFromPlayer, maxDistanceFromPlayer);
		float radius = Random.Range(minRingRadius, maxRingRadius);

        CreateTarget(pelsara_Vehicle_Airplane.instance.mainTransform.position + randomRotatedDirectionWorld * distanceFromPlayer, lastRingHit.position, radius, lastRingHit);
    }

    /// <summary>
    /// A ray down from the point lifts the ring to twice its radius above ground that is closer
    /// than its radius. With nothing below, a second ray from 20 units up puts it half a radius
    /// above the ground it hits. Until points exceed the race mode's scorePerTarget, the height is
    /// forced to 10 instead.
    /// </summary>
    static void CreateTarget(Vector3 pos, Vector3 laspos, float radius, Transform ring)
    {
        RaycastHit hitInfo;
        Vector3 oldPos = pos;
        if(Physics.Raycast(new Ray(pos, Vector3.down), out hitInfo))
        {
            if(Vector3.Distance(hitInfo.point, pos) < radius)
                oldPos = hitInfo.point + new Vector3(0f, radius * 2f);
        }
        else if (Physics.Raycast(new Ray(pos + (Vector3.up * 20f), Vector3.down), out hitInfo))
        {
            oldPos = hitInfo.point + new Vector3(0f, radius / 2f);
        }

        if (points > pelsara_RaceModeController.instance.scorePerTarget)
            pos = oldPos;
        else
            pos = new Vector3(pos.x, 10f, pos.z);

        // Anything between the plane and the spot cancels this placement, without adding time or
        // clearing needToCreateRing.
        if (Physics.Linecast(pelsara_Vehicle_Airplane.instance.mainTransform.position, pos, out hitInfo))
        {
            return;
        }

        instance.timeToNextRing += instance.timeAddedForRing;

        // Shrinking and spin checks use the hit count that is already raised, so they fire on
        // placements after hits 5, 10 and 8, 16 with the default settings.
        if (instance.ringsHit % instance.ringsReqToReduce == 0)
        {
            instance.ReduceSize();
        }

        if (instance.ringsHit % instance.ringsReqToSpin == 0)
        {
            instance.rotate = true;
			instance.rotationRate += 0.2f;
        }

        // Flattening the direction from the last ring to the new one keeps the ring upright,
        // facing along the horizontal path.
        Vector3 dir = (pos - laspos); dir.y = 0;

        instance.ShowRing(pos, Quaternion.LookRotation(dir, Vector3.up));
        instance.needToCreateRing = false;
    }

    /// <summary>
    /// Toggling between 1 and 2 moves the ring that wasn't just flown through, then records its
    /// position as the spin pivot.
    /// </summary>
    void ShowRing(Vector3 pos, Quaternion rot)
    {
        if (ring == 1)
            ring = 2;
        else if (ring == 2)
            ring = 1;

        pelsara_RaceCourse.instance.ringScripts[ring].Show_Ring();

		pelsara_RaceCourse.instance.ringScripts[ring].Set_Ring_To_Rotate();

        pelsara_RaceCourse.instance.ringScripts[ring].Set_Position(pos, rot);

		instance.initialRingPosition = pelsara_RaceCourse.instance.rings[ring].transform.position;
    }

    /// <summary>
    /// Shrinks rings 1 through Length-2 by 0.8 each time, compounding, so three shrinks leave 0.512
    /// of the size.
    /// </summary>
    void ReduceSize()
    {
        for (int i = 1; i < pelsara_RaceCourse.instance.rings.Length - 1; i++)
		{
			pelsara_RaceCourse.instance.rings[i].transform.localScale *= 0.8f;
		}
    }

    /// <summary>
    /// Gives rings 0 through Length-2 ring 1's captured size, then returns ring 0 to its own start
    /// size.
    /// </summary>
    void ResetSize()
    {   
        for (int i = 0; i < pelsara_RaceCourse.instance.rings.Length - 1; i++)
		{
			pelsara_RaceCourse.instance.rings[i].transform.localScale = initialRingSize;
		}

        pelsara_RaceCourse.instance.rings[0].transform.localScale = initialStartSize;
    }

	//Play Audio
	IEnumerator StartGameAudio()
	{
		yield return new WaitForSeconds(2f);

		pelsara_VoiceOver.Play_Clip(introSound, 4f);
	}

    /// <summary>
    /// Signed angle in degrees from v1 to v2 about n, from -180 to 180: forward to right about up
    /// gives atan2(1, 0), which is 90.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Tuning for one end of the difficulty blend; Create_New_Ring interpolates each distance,
    /// radius and angle limit between roundStart and roundEnd.
    /// </summary>
    [System.Serializable]
    public struct GameSettings
    {
        [Space(10)]
        public float minDistanceFromPlayer, maxDistanceFromPlayer;
        [Space(10)]
        public float minRingRadius, maxRingRadius;
        [Space(10)]
        public float maxAngleOffset;
        public float maxYAngleOffset;
        [Space(10)]
        public float timeToReach;
    }
}
