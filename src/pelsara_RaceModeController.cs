/*
 * Runs one race round as a frame-by-frame state machine. Update moves currentState through
 * building the ring course, plane selection, a warmup countdown, timed racing, results and replay,
 * and the value 255 leaves it idle. StartRound resets the static score counters and the UI, then
 * sets the state to 0. Start calls it one frame late, and state 10 and Restart_Round loop back to
 * it. Ring_Hit, called from each ring's trigger, adds points, trims or adds race time and moves
 * currentRing forward; the racing state compares currentRing with the course's ring count to
 * finish. Crashed jumps straight to the results window.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MelriVia;

public class pelsara_RaceModeController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; rings reach Ring_Hit and visibleRingCount through it.
	/// </summary>
	public static pelsara_RaceModeController instance;

	/// <summary>
	/// Static, so the values outlive any one controller; StartRound zeroes both at the start of
	/// each round.
	/// </summary>
	public static int points = 0;
	public static int targetHits = 0;
	public GameObject ringsModeUI;

	public LayerMask mask;

	/// <summary>
	/// Elapsed race time in seconds; Ring_Hit can lower it for well-centered passes and raise it
	/// for skipped rings.
	/// </summary>
	[System.NonSerialized] public float timer = 0f;

	bool quitRound;
	bool winner;

	/// <summary>
	/// Index of the next ring to fly through; Ring_Hit sets it one past the ring just hit.
	/// </summary>
	int currentRing = 0;
	int ringsHitInARow = 0;

	float stateTimer = 0f;

	/// <summary>
	/// State 1 overwrites this from the course and top speed, so the inspector value only matters
	/// before then.
	/// </summary>
	public int timeToBeat = 35;

	public int visibleRingCount = 5;

	public int warmupTime = 5;

	public float timePenalty = 1.25f;

	public float timeToBeatMultiplier = 1.31f;

	public int scorePerTarget = 10;

	public float timeUntilHardCoreDifficulty = 10;

	public int ringMissPenalty = 4;

	/// <summary>
	/// 255 matches no case, so Update does nothing until StartRound sets 0.
	/// </summary>
	byte currentState = 255;

	bool introPlayed;

	public AudioClip introSound;
	public AudioClip winSound;

	void Awake() // SET DEFAULTS FOR THE MODE
	{
		instance = this;
		currentState = 255;
		// Set in Awake, before Start calls StartRound, so the course estimate read in state 1
		// already uses the multiplier.
		pelsara_RaceCourse.courseTimeMultiplier = timeToBeatMultiplier;
	}

	IEnumerator Start()
	{
		// Yielding one frame lets the other components' Start methods for this frame run before
		// StartRound uses their static instances.
		yield return null;
		StartRound();
	}

	void Update()
	{
		switch (currentState)
		{
			case 0: // BUILD COURSE
				pelsara_RaceCourse.instance.Reset_Rings();
				Update_Rings();
				currentState++;
				break;

			case 1: // WAIT FOR THE PLANE SELECTION UI TO BE CLOSED
				if (pelsara_PlaneSelectionUI.isReady)
				{
					pelsara_GenericUI.instance.timer.text = pelsara_Strings.raceModeBuildCourse;

					// The ceiling keeps the target a whole number of seconds, so an estimate of
					// 31.2 becomes 32.
					timeToBeat = Mathf.CeilToInt(pelsara_RaceCourse.instance.GetTimeToBeat(Unity_AirplanePhysics.instance.TopSpeed));

					stateTimer = warmupTime;

					currentState++;
					pelsara_GlobalVariables.planeHasControl = false;
				}
				break;

			case 2: // WARMUP TIME
				// Counts warmupTime down by gameplay delta. F0 rounds the shown value, so 4.6 s
				// left reads as 5.
				if ((stateTimer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0)
				{
					// start the course
					currentState++;
					stateTimer = 1;
					pelsara_GenericUI.instance.timer.text = "GO!";
				}
				else
				{
					pelsara_GenericUI.instance.timer.text = "Warmup: " + string.Format("{0:F0}", stateTimer);
				}
				break;

			case 3: // WARMUP COMPLETED
				currentState++;
				stateTimer = 1;
				pelsara_GenericUI.instance.timer.text = pelsara_Strings.raceModeGo;
				pelsara_GlobalVariables.planeHasControl = true;
				break;

			case 4: // START THE TIMER
				winner = false;
				currentState++;
				break;

			case 5: // PLAYER IS RACING THE COURSE / UPDATE DISPLAYS
				// Reaching the ring count ends the race, but this frame's time is still added
				// below before the next state runs.
				if (currentRing >= pelsara_RaceCourse.instance.rings.Length)
				{
					GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 6);
					winner = true;
					currentState++;
				}

				timer += pelsara_Main_Game.deltaTimeGamePlay;

				pelsara_GenericUI.instance.score.text = points.ToString();
				pelsara_GenericUI.instance.timer.text = string.Format("{0:F2}", timer);

				if (quitRound)
				{
					pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;
					currentState = 255;
					StartRound();
				}
				break;

			case 6: // END THE SCORING PERIOD
				currentState++;
				break;

			case 7: // HIDE PLANE
				// With the timer at zero, state 8 runs on its first frame, because any positive
				// delta takes it below zero.
				stateTimer = 0;
				if (pelsara_Vehicle_Airplane.instance != null)
				{
					pelsara_Vehicle_Airplane.instance.Hide_Plane_After_Round_Over();
				}
				pelsara_PlaneSelectionUI.canOpenPlaneSelect = false;
				currentState++;
				break;

			case 8: // CALCULATE STARS AND DISPLAY OVERALL RESULTS
				if ((stateTimer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0)
				{
					pelsara_Stars.instance.CheckTimeTrialReqs(timer);

					if (timer <= timeToBeat)
					{
						GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 9);
					}

					// The longer popup is used only while another star can still be earned.
					if (pelsara_Stars.instance.scoreToNextStar > 0)
					{
						pelsara_GenericUI.instance.FinalRoundPopup("Rings:\nTime to beat:\nTime:\nStars:\nScore For Next Star:\n",
							targetHits.ToString() + " / " + pelsara_RaceCourse.instance.rings.Length.ToString() + "\n" + string.Format("{0:F1}", timeToBeat) + "\n" + string.Format("{0:F2}", timer) + "\n" + pelsara_Stars.instance.trialStars.ToString() + "\n" + pelsara_Stars.instance.scoreToNextStar.ToString());
					}
					else
					{
						pelsara_GenericUI.instance.FinalRoundPopup("Rings:\nTime to beat:\nTime:\nStars:",
							targetHits.ToString() + " / " + pelsara_RaceCourse.instance.rings.Length.ToString() + "\n" + string.Format("{0:F1}", timeToBeat) + "\n" + string.Format("{0:F2}", timer) + "\n" + pelsara_Stars.instance.trialStars.ToString());
					}
					stateTimer = 5;
					pelsara_VoiceOver.Play_Clip(winSound, 4f);

					pelsara_RCAC_Specific.instance.AwardPoints(points);

					currentState++;

					if (pelsara_GlobalVariables.controllingPlayerIndex > -1)
					{
						pelsara_Leaderboards.instance.currentLeaderBoard = pelsara_Scene_Info.instance.sceneInfo.leaderBoards[0];
						// Time is sent in hundredths as an int, so 35.27 s becomes 3527.
						pelsara_Leaderboards.instance.Register_New_High_Score((byte)pelsara_GlobalVariables.controllingPlayerIndex, (int)(timer * 100));
					}
				}
				break;

			case 9: // WAIT FOR THE PLAYER TO CLOSE THE WINDOW
				// Set again on every frame while the results window waits to be closed.
				pelsara_UI.windowIsOpen = true;
				if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape) || pelsara_GenericUI.instance.needToClose)
				{
					// A close request is ignored while a menu is open, so the state stays here.
					if (!pelsara_UI.inMenu)
					{
						pelsara_GenericUI.instance.FinalRoundPopdown();
						stateTimer = 0.5f;

						currentState++;
					}
				}
				break;

			case 10: // PLAY AGAIN
				if (Unity_AirplanePhysics.instance != null)
				{
					Unity_AirplanePhysics.instance.destroyPlane = true;
				}
				pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;
				GameManager.instance.DestroyCurrentPlane();
				pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;
				// StartRound sets the state back to 0, so this case runs once per replay.
				StartRound();
				break;

			default:
				break;
		}
	}

	void StartTargetChain()
	{
		pelsara_RaceCourse.instance.Hide_Rings();
		pelsara_RaceCourse.instance.Show_First_Ring();
	}

	void OnDestroy()
	{
		if (pelsara_GenericUI.instance != null)
		{
			pelsara_GenericUI.instance.HideNotice();
			pelsara_GenericUI.instance.gameObject.SetActive(false);
		}
		instance = null;
	}

	/// <summary>
	/// Jumps to the replay state, so the next Update removes the plane and starts a fresh round.
	/// </summary>
	public void Restart_Round()
	{
		currentState = 10;
		stateTimer = 0.5f;
		pelsara_GenericUI.instance.FinalRoundPopdown();
		pelsara_GenericUI.instance.HideNotice();
	}

	/// <summary>
	/// Shows the failure popup and jumps to state 9, which skips the timing, stars and leaderboard
	/// work of state 8.
	/// </summary>
	public void Crashed()
	{
		pelsara_GenericUI.instance.FinalRoundPopup("Result:\nRings:", "Failed\n" + targetHits.ToString() + " / " + pelsara_RaceCourse.instance.rings.Length.ToString());
		stateTimer = 5;
		pelsara_PlaneSelectionUI.canOpenPlaneSelect = false;
		currentState = 9;
	}

	void StartRound()
	{
		// Outside race mode the controller disables itself, so Update stops and no round starts.
		if (pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeRace)
		{
			instance.enabled = false;
			return;
		}
		GameManager.instance.Cancel_CoRoutines();

		// Clearing isReady makes state 1 wait until plane selection finishes again.
		pelsara_PlaneSelectionUI.isReady = false;
		pelsara_PlaneSelectionUI.Show_PlaneSelection();

		ringsHitInARow = 0;

		points = 0;
		targetHits = 0;
		if (pelsara_GenericUI.instance == null)
		{
			Instantiate(ringsModeUI, pelsara_UI.instance.transform);
		}
		else
		{
			if (pelsara_GenericUI.instance.gameObject.activeSelf == false)
			{
				pelsara_GenericUI.instance.HideNotice();
				pelsara_GenericUI.instance.gameObject.SetActive(true);
			}
		}

		timer = 0;

		if (Unity_AirplanePhysics.instance != null)
		{
			Unity_AirplanePhysics.instance.destroyPlane = true;
		}
		pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;

		pelsara_GenericUI.instance.score.text = "0";
		pelsara_GenericUI.instance.timer.text = "-:-";

		quitRound = false;
		currentState = 0;

		currentRing = 0;

		// Refreshes ring highlights from ring 0; state 0 does this again after resetting the
		// course.
		Update_Rings();

		// The flag keeps the intro voice to a single play instead of one per round.
		if (pelsara_GlobalVariables.raceAudioPlayed == false)
		{
			StartCoroutine(StartGameAudio());
			pelsara_GlobalVariables.raceAudioPlayed = true;
		}
	}

	public void Ring_Hit(Transform ring, int ringIndex)
	{
		float extraDistance = 0f;
		float distMultiplier = 1f;

		if (pelsara_Vehicle_Airplane.instance != null && pelsara_RaceCourse.instance != null)
		{
			// CALCULATE POSITION OF THE PLAYER WITHIN THE RING
			Vector3 ringLocalPos = ring.InverseTransformPoint(pelsara_Vehicle_Airplane.instance.mainTransform.position);
			// Dropping z keeps only the offset across the ring's face. Multiplying by invRingWidth
			// turns it into ring widths from the center.
			ringLocalPos.z = 0;
			float playerDistFromRingCenter = ringLocalPos.magnitude * pelsara_RingController.invRingWidth;

			// ADJUST THE DIST MULTIPLIER (points)
			distMultiplier += (playerDistFromRingCenter < 1) ? (1 - playerDistFromRingCenter) : 0;
			// ADJUST THE TIMER
			timer -= (0.1f * (distMultiplier - 1));
		}

		// distMultiplier is 2 at the center and falls to 1 at one ringWidth or more. Half a width
		// off center gives 1.5, which is 15 points with scorePerTarget 10 and 0.05 s off the
		// timer.
		points += (int)((float)scorePerTarget * distMultiplier);

		targetHits++;
		ringsHitInARow++;
		// Each earlier ring not yet triggered counts as skipped. The streak resets, the ring's
		// distance to the hit ring joins the penalty distance, and the ring is deactivated so it
		// is not counted again.
		for (int i = 0; i < ringIndex; i++)
		{
			if (pelsara_RaceCourse.instance.ringScripts[i].triggered == false)
			{
				ringsHitInARow = 0;
				extraDistance += Vector3.Distance(pelsara_RaceCourse.instance.ringScripts[ringIndex].mainTransform.position, pelsara_RaceCourse.instance.ringScripts[i].mainTransform.position);
				pelsara_RaceCourse.instance.ringScripts[i].Deactivate_Ring();
			}
		}

		// The check is for equality, so the award fires once when the streak reaches 15 and not on
		// later hits.
		if (ringsHitInARow == 15)
		{
			GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 3);
		}

		pelsara_RaceCourse.instance.ringScripts[ringIndex].Deactivate_Ring();
		// Moving past the hit ring also leaves any skipped rings behind, so Update_Rings refreshes
		// only from here on.
		currentRing = ringIndex + 1;
		Update_Rings();

		// Skipped distance becomes seconds at top speed, then is scaled: 40 units at top speed 20
		// with timePenalty 1.25 adds 2.5 s.
		timer += (extraDistance / Unity_AirplanePhysics.instance.TopSpeed) * timePenalty;
	}

	void Update_Rings()
	{
		// Only rings from currentRing on are refreshed; earlier rings keep whatever
		// Deactivate_Ring left.
		for (int i = currentRing; i < pelsara_RaceCourse.instance.rings.Length; i++)
		{
			pelsara_RaceCourse.instance.ringScripts[i].Update_Ring_Highlights(currentRing);
		}
	}

	IEnumerator StartGameAudio()
	{
		yield return new WaitForSeconds(2);
		pelsara_VoiceOver.Play_Clip(introSound, 4f);
	}
}
