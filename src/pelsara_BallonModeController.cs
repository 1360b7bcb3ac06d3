/*
 * Runs the balloon-pop round as a state machine in Update. currentState goes through warm-up,
 * countdown, timed play, scoring, balloon removal, a result popup and acknowledgement, and
 * StartRound then resets it for the next round. Most steps do their work in one frame and then
 * increment currentState, so the sequence follows the declaration order of the States values.
 * During play, two coroutines spawn balloons at raycast positions around the players. When the
 * timer runs out they are stopped and points is compared with requiredScore.
 */
using MelriVia;
using System.Collections;
using UnityEngine;

public class pelsara_BallonModeController : MonoBehaviour {
    #region VARIABLES
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code reaches this controller only while it
    /// exists.
    /// </summary>
    public static pelsara_BallonModeController instance;

    // Prefabs, spawns, ...
    public GameObject[] ballonPrefab;
    public GameObject ballonModeUI;
    public GameObject rareBalloon;

    // Settings
    public int warmupTime = 5;
    public float roundTime = 10f;
    public int requiredScore = 100;
    public int maxBallons = 20;
    public int maxRareBalloons;
    /// <summary>
    /// Static and zeroed by StartRound; when the timer reaches zero the round result compares it
    /// with requiredScore.
    /// </summary>
    public static int points;
    public static int ballonPops;

    // Spawn
    public float maxSpawnRadius = 70.0f;
    public float minSpawnRadius = 20.0f;
    public float maxSpawnHeight = 30.0f;
    public float spawnSecDelay = 1.0f;

    // Timers
    public float timer;

    // Game
    public bool quitRound;
    private bool winner;

    // Others
    private byte currentState = (byte)States.unknown;
    private float stateTimer;
    private Coroutine spawner;
    private Coroutine spawnerRare;

    // Intro
    private bool introPlayed;
    public AudioClip introSound;

    // Win
    public AudioClip winSound;

    // Spawn
    private LayerMask mask;
    #endregion
    #region CALLBACKS
    private void Awake() {
        instance = this;

        // Layer mask creation
        mask = 0;

        // Sets all 32 bits, so the spawn raycast in RandomPosition considers every layer.
        for (int i = 0; i < 32; i++) {
            mask |= (1 << i);
        }

        // Current state
        currentState = (byte)States.unknown;
    }

    // Call the functions in their proper order.
    private IEnumerator Start() {
        // Waits one frame, so StartRound runs on the next frame instead of inside Start.
        yield return null;
        StartRound();
    }

    private void Update() {
        switch (currentState) {
            // End the warmup.
            case (byte)States.warm_up:
                // Warm-up ends only when plane selection reports ready, and plane control is taken
                // away for the countdown.
                if (pelsara_PlaneSelectionUI.isReady) {
                    stateTimer = warmupTime;
                    ++currentState;
                    pelsara_GlobalVariables.planeHasControl = false;
                }
                break;

            // Start the round.
            case (byte)States.start_round:
                // The subtraction and the test share one expression, so the countdown uses the
                // same deltaTimeGamePlay as the round timer.
                if ((stateTimer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0.0f) {
                    ++currentState;
                    stateTimer = 1.0f;
                    pelsara_BallonPopUI.instance.Set_Timer_Text("GO!");
                }
                else {
                    // F0 rounds the value, so 2.6 seconds left shows as "Warmup: 3".
                    pelsara_BallonPopUI.instance.Set_Timer_Text("Warmup: " + string.Format("{0:F0}", stateTimer));
                }
                break;

            // Start the second timer
            case (byte)States.full_round:
                // Enable Input
                pelsara_GlobalVariables.planeHasControl = true;

                // Spawning starts only after the countdown. Both handles are kept so the round end
                // and StartRound can stop them.
                spawner = StartCoroutine(Spawner());
                spawnerRare = StartCoroutine(SpawnerRare());
                winner = false;
                ++currentState;
                break;

            // Check if the round time limit has been reached.
            case (byte)States.check_time_through_round:
                // End the round
                if ((timer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0.0f) {
                    // A tie wins: 100 points against a requiredScore of 100 sets winner.
                    winner = (points >= requiredScore);

                    if (spawner != null) {
                        StopCoroutine(spawner);
                    }

                    if (spawnerRare != null) {
                        StopCoroutine(spawnerRare);
                    }

                    ++currentState;
                }

                // Runs on every frame of play, including the frame the timer expires, so the last
                // values shown are current.
                pelsara_BallonPopUI.instance.Set_Score_Text(points.ToString());
                pelsara_BallonPopUI.instance.Set_Timer_Text(timer.ToString("0"));

                //player hit ESC or quit round because game room is over.
                if (quitRound == true) {
                    pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;
                    currentState = (byte)States.unknown;
                    StartRound();
                }
                break;

            // Call the end round functions.
            case (byte)States.call_end_round_functions:
                //Notify Bonus window popup that gameplay has ended
                pelsara_Window_Pop_Bonus.Gameplay_Ended();
                // This step runs for a single frame because it increments the state itself, so the
                // award, notice and leaderboard entry happen once per round.
                pelsara_BallonPopUI.instance.Set_Score_Text(points.ToString());
                pelsara_BallonPopUI.instance.Set_Timer_Text("0");
                pelsara_Stars.instance.CheckBalloonReqs(points);

                if (winner == true) {
                    GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 12);
                    pelsara_BallonPopUI.instance.DisplayNotice("<color=yellow>You</color> beat the course score!");
                    pelsara_RCAC_Specific.instance.AwardPoints(points);
                }
                else {
                    pelsara_BallonPopUI.instance.DisplayNotice("<color=red>Time</color> is up!");
                }

                if (pelsara_Vehicle_Airplane.instance != null) {
                    pelsara_Vehicle_Airplane.instance.Hide_Plane_After_Round_Over();
                }
                pelsara_VoiceOver.Play_Clip(winSound, 4f);
                ++currentState;
                // The index is cast to byte below, so negative indexes such as -1 are kept away
                // from the leaderboard.
                if (pelsara_GlobalVariables.controllingPlayerIndex > -1) {
                    pelsara_Leaderboards.instance.currentLeaderBoard = pelsara_Scene_Info.instance.sceneInfo.leaderBoards[3];
                    pelsara_Leaderboards.instance.Register_New_High_Score((byte)pelsara_GlobalVariables.controllingPlayerIndex, points);
                }
                break;

            // Remove the remaining balloons, one per frame.
            case (byte)States.end_round:
                // Destroys one balloon per frame. The state moves on only when the instances list
                // is empty, so it depends on destroyed balloons leaving that list.
                if (pelsara_BallonPhysics.instances.Count > 0) {
                    Destroy(pelsara_BallonPhysics.instances[0].gameObject);
                }
                else {
                    stateTimer = 3.0f;
                    pelsara_PlaneSelectionUI.canOpenPlaneSelect = false;
                    ++currentState;
                }
                break;

            case (byte)States.present_score:
                // Waits the 3 seconds set in the previous step, then shows the final popup with
                // the pop count and the points.
                if ((stateTimer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0.0f) {
                    pelsara_UI.instance.Show_Mouse();
                    pelsara_BallonPopUI.instance.FinalRoundPopup(ballonPops, points);
                    stateTimer = 5.0f;
                    ++currentState;
                }
                break;

            // Wait for input before continue
            case (byte)States.wait_for_acknowledge:
                // Set on every frame while waiting, not only once.
                pelsara_UI.windowIsOpen = true;

                // Any of these inputs closes the popup. While pelsara_UI.inMenu is true the step
                // stays where it is and checks again next frame.
                if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape) || pelsara_BallonPopUI.instance.needToClose) {
                    if (pelsara_UI.inMenu) {
                        // NOTE: Waiting for menu to close...
                    }
                    else {
                        pelsara_BallonPopUI.instance.FinalRoundPopdown();
                        stateTimer = 0.5f;
                        ++currentState;
                    }
                }
                break;

            // Removes the plane and reopens plane selection. StartRound then sets the state back
            // to warm_up, which overrides the increment before it.
            case (byte)States.round_status_landing:
                if (Unity_AirplanePhysics.instance != null) {
                    Unity_AirplanePhysics.instance.destroyPlane = true;
                }
                pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;
                GameManager.instance.DestroyCurrentPlane();
                pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;
                pelsara_PlaneSelectionUI.Show_PlaneSelection();
                ++currentState;
                StartRound();
                break;
        }
    }

    /// <summary>
    /// Hides the UI instead of destroying it; StartRound reactivates an existing inactive UI.
    /// </summary>
    private void OnDestroy() {
        if (pelsara_BallonPopUI.instance != null) {
            pelsara_BallonPopUI.instance.HideNotice();
            pelsara_BallonPopUI.instance.gameObject.SetActive(false);
        }
        instance = null;
    }
    #endregion
    #region OTHERS
    /// <summary>
    /// Sends the next Update to round_status_landing, which removes the plane and calls StartRound.
    /// </summary>
    public void Restart_Round() {
        currentState = (byte)States.round_status_landing;
        pelsara_BallonPopUI.instance.HideNotice();
    }

    // Init a new round.
    public void StartRound() {
        // Destroys every balloon left from the previous round before the list itself is emptied.
        for (int i = 0; i < pelsara_BallonPhysics.instances.Count; i++) {
            if (pelsara_BallonPhysics.instances[i].gameObject != null) {
                Destroy(pelsara_BallonPhysics.instances[i].gameObject);
            }
        }

        pelsara_BallonPhysics.instances.Clear();
        if (spawner != null) {
            StopCoroutine(spawner);
        }

        if (spawnerRare != null) {
            StopCoroutine(spawnerRare);
        }
        // Outside balloon-pop mode the component disables itself after this cleanup, which stops
        // Update.
        if (pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeBalloonPop) {
            enabled = false;
            return;
        }

        pelsara_Window_Pop_Bonus.Show_Bar();
        pelsara_Window_Pop_Bonus.Gameplay_Ended();

        GameManager.instance.Cancel_CoRoutines();
        pelsara_PlaneSelectionUI.isReady = false;
        pelsara_PlaneSelectionUI.Show_PlaneSelection();
        ballonPops = 0;
        points = 0;

        if (pelsara_BallonPopUI.instance == null) {
            // The Set_Score_Text calls below go through pelsara_BallonPopUI.instance, so they rely
            // on the new UI assigning it when it is instantiated.
            Instantiate(ballonModeUI, GameObject.FindGameObjectWithTag("UI").transform);
        }
        else {
            if (pelsara_BallonPopUI.instance.gameObject.activeSelf == false) {
                pelsara_BallonPopUI.instance.HideNotice();
                pelsara_BallonPopUI.instance.gameObject.SetActive(true);
            }
        }

        timer = roundTime;

        if (Unity_AirplanePhysics.instance != null) {
            Unity_AirplanePhysics.instance.destroyPlane = true;
        }

        pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;

        // In the normal procedure of the round.
        quitRound = false;
        currentState = (byte)States.warm_up;

        // Set the UI values for the new round.
        pelsara_BallonPopUI.instance.Set_Score_Text("0");
        pelsara_BallonPopUI.instance.Set_Timer_Text("-:-");

        // Audio Start
        if (pelsara_GlobalVariables.balloonAudioPlayed == false) {
            StartCoroutine(StartGameAudio());
            pelsara_GlobalVariables.balloonAudioPlayed = true;
        }
    }

    /// <summary>
    /// Never ends by itself; the round end or StartRound stops it. Spawning pauses only while
    /// ballonCount is greater than maxBallons, so with maxBallons 20 a balloon is still created
    /// when the count is exactly 20.
    /// </summary>
    private IEnumerator Spawner() {
        while (true) {
            if (maxBallons < pelsara_BallonPhysics.ballonCount) {
                // Yielding 0 waits one frame before the count is checked again.
                yield return 0;
            }
            else {
                yield return new WaitForSeconds(spawnSecDelay);
                Vector3 pos = RandomPosition();
                // The int overload of Random.Range excludes its upper bound, so any index from 0
                // to Length-1 can be picked.
                Instantiate(ballonPrefab[Random.Range(0, ballonPrefab.Length)], pos, Quaternion.identity);
            }
        }
    }

    private IEnumerator SpawnerRare() {
        // Waits a fifth of the round, 2 seconds for a roundTime of 10, then places all
        // maxRareBalloons at once and ends.
        yield return new WaitForSeconds(roundTime/5);
        for (int i = 0; i < maxRareBalloons; i++) {
            Vector3 pos = RandomPosition();
            Instantiate(rareBalloon, pos, Quaternion.identity);
        }
    }

    /// <summary>
    /// Finds a point on terrain- or spawn-tagged ground in a ring around the players and lifts it
    /// by a random height. On a miss or a wrong tag it calls itself again, and stack counts these
    /// retries.
    /// </summary>
    private Vector3 RandomPosition(int stack = 0) {
        Vector3 randomPos = Vector3.zero;

        GameObject[] allPlayers = GameObject.FindGameObjectsWithTag("Player");

        // The centre is the first Player, or the midpoint of the first two. Further players are
        // ignored, and with no players the centre is the world origin.
        if (allPlayers.Length != 0) {
            randomPos = allPlayers[0].transform.position;
            randomPos = allPlayers.Length > 1 ? randomPos + allPlayers[1].transform.position : randomPos;
            randomPos *= allPlayers.Length > 1 ? 0.5f : 1;
        }
        Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f)).normalized;
        // Distance from the centre is minSpawnRadius plus a random share of the ring width; with
        // radii 20 and 70 it lies between 20.5 and 70.
        Vector3 rayPos = randomPos + dir * minSpawnRadius + dir * (maxSpawnRadius - minSpawnRadius) * Random.Range(0.01f, 1.0f);

        // After 32 retries the raycast is skipped and the point is returned at the centre's
        // height, which bounds the recursion.
        if (stack >= 32) {
            rayPos.y = randomPos.y;
            return rayPos;
        }

        // The ray starts at a fixed height of 100 and reaches 500 units down, ignoring triggers.
        rayPos.y = 100.0f;
        RaycastHit hit;

        if (Physics.Raycast(rayPos, Vector3.down, out hit, 500.0f, mask, QueryTriggerInteraction.Ignore)) {
            // Check if the raycast "hit" a non-terrain object.
            if (hit.transform.tag != pelsara_Strings.terrainTag && hit.transform.tag != pelsara_Strings.spawnTag) {
                return RandomPosition(stack + 1);
            }

            // Uses the float overload, so the height above the ground is anywhere from 0 to
            // maxSpawnHeight.
            return hit.point + (Vector3.up * Random.Range(0, maxSpawnHeight));
        }

        return RandomPosition(stack + 1);
    }

    private IEnumerator StartGameAudio() {
        yield return new WaitForSeconds(2.0f);
        pelsara_VoiceOver.Play_Clip(introSound, 4f);
    }
    #endregion
}
