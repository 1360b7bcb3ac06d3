/*
 * Runs the bomb-drop round as an Update state machine of the same kind: warm-up, countdown, timed
 * play, scoring, hiding the targets, a result popup, acknowledgement, and a restart through
 * StartRound. Start builds the objects once: an in-world text object, a particle effect, a fixed
 * pool of bombs and maxTargets hidden targets, all reused by later rounds. The Spawner coroutine
 * places targets on terrain by raycast and refills hidden ones. RandomPosition hands each
 * placement back through bombPosition and bombRotation. Get_Next_Bomb gives out bombs round-robin,
 * Return_Bomb puts them back, and Multiplier turns a height into a score factor from
 * hitMultipliers.
 */
using MelriVia;
using System.Collections;
using TMPro;
using UnityEngine;

public class pelsara_BombDropModeController : MonoBehaviour {
    #region VARIABLES
    public static pelsara_BombDropModeController instance;

    // Prefabs, spawns, ...
    public GameObject particleEffectPrefab;
    public GameObject inGameText;
    public Transform mainTransform;
    /// <summary>
    /// Start replaces this with a new array of maxTargets instances, so values set in the inspector
    /// are not kept.
    /// </summary>
    public pelsara_BombDropTarget[] bombTargets;
    public GameObject[] targetPrefabs;
    public GameObject bombDropModeUI;
    public GameObject bombPrefab;

    // Settings
    public byte numBombsToPool = 5;
    public int warmupTime = 5;
    public float roundTime = 10f;
    public int requiredScore = 80;
    public int maxTargets = 20;
    public static int points;
    public static int targetHits;

    // Spawn
    public float maxSpawnRadius = 70.0f;
    public float minSpawnRadius = 20.0f;
    public float spawnSecDelay = 1.0f;
    /// <summary>
    /// Each entry pairs a height threshold with a multiplier; Multiplier chooses among them.
    /// </summary>
    public BombHitMultiplier[] hitMultipliers = new BombHitMultiplier[0];

    // Spawner
    [System.NonSerialized]
    public pelsara_BombParticles particleScript;
    [System.NonSerialized]
    public pelsara_BombPhysics[] bombScripts;
    [System.NonSerialized]
    public TextMeshPro mainText;
    [System.NonSerialized]
    public GameObject textGameObject;
    [System.NonSerialized]
    public pelsara_InGameText textScript;

    // Timers
    public float timer;

    // Game
    public bool quitRound;
    /// <summary>
    /// Set when the round's results are processed and cleared by StartRound.
    /// </summary>
    public bool roundOver;
    /// <summary>
    /// Next pool slot for Get_Next_Bomb; it goes back to 0 on reaching numBombsToPool.
    /// </summary>
    private byte currentBombIndex;
    private bool winner;

    // Other
    private byte currentState = (byte)States.unknown;
    private float stateTimer;
    private Coroutine spawner;
    /// <summary>
    /// Written by RandomPosition and read by Spawner right after a successful call, together with
    /// bombRotation.
    /// </summary>
    private Vector3 bombPosition;
    private GameObject particleEffect;
    private Quaternion bombRotation;
    /// <summary>
    /// A 90 degree turn about the x axis, used in RandomPosition to stand targets upright on the
    /// hit surface.
    /// </summary>
    private Quaternion rotUp;

    // Intro
    private bool introPlayed;
    public AudioClip introSound;

    // Win
    public AudioClip winSound;

    // Other
    public bool canDropBomb;
    #endregion
    #region CALLBACKS
    private void Awake() {
        instance = this;
        rotUp = Quaternion.Euler(Vector3.right * 90.0f);
        currentState = (byte)States.unknown;
    }

    // Call the functions in their proper order.
    private IEnumerator Start() {

        // Outside bomb-drop mode nothing is built and the component disables itself.
        if (pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeBombDrop) {
            instance.enabled = false;
            yield break;
        }

        // The text object is created hidden, with its script disabled, facing the way the main
        // camera faces.
        textGameObject = Instantiate(inGameText, transform.position, Camera.main.transform.rotation);
        mainText = textGameObject.GetComponent<TextMeshPro>();
        mainText.text = pelsara_Strings.stringEmpty;
        mainText.enabled = false;
        textScript = textGameObject.GetComponent<pelsara_InGameText>();
        textScript.enabled = false;

        particleEffect = Instantiate(particleEffectPrefab);
        particleScript = particleEffect.GetComponent<pelsara_BombParticles>();
        bombScripts = new pelsara_BombPhysics[numBombsToPool];

        // Every bomb is parented under mainTransform and reset before any round begins.
        for (byte i = 0; i < numBombsToPool; i += 1) {
            bombScripts[i] = Instantiate(bombPrefab, mainTransform).GetComponent<pelsara_BombPhysics>();
            bombScripts[i].parentTransform = mainTransform;
            bombScripts[i].Reset_Bomb();
        }

        bombTargets = new pelsara_BombDropTarget[maxTargets];

        // All targets come from the first prefab and start hidden, so Spawner only moves and shows
        // existing objects.
        for (byte i = 0; i < maxTargets; i += 1) {
            bombTargets[i] = Instantiate(targetPrefabs[0], transform).GetComponent<pelsara_BombDropTarget>();
            bombTargets[i].Hide_Target();
        }

        // Wait..
        yield return null;
        StartRound();
    }

    private void Update() {
        switch (currentState) {
            // End the warmup.
            case (byte)States.warm_up:
                if (pelsara_PlaneSelectionUI.isReady) {
                    // The spawner starts when the player is ready, so targets are already placed
                    // during the warm-up countdown.
                    spawner = StartCoroutine(Spawner());
                    stateTimer = warmupTime;
                    ++currentState;
                    pelsara_GlobalVariables.planeHasControl = false;
                }
                break;

            // Start the round.
            case (byte)States.start_round:
                if ((stateTimer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0.0f) {
                    ++currentState;
                    stateTimer = 1.0f;
                    pelsara_BombDropUI.instance.timer.text = "GO!";
                }
                else {
                    pelsara_BombDropUI.instance.timer.text = "Warmup: " + string.Format("{0:F0}", stateTimer);
                }
                break;

            // Start the second timer
            case (byte)States.full_round:
                winner = false;
                ++currentState;
                pelsara_GlobalVariables.planeHasControl = true;
                break;

            // Check if the round time limit has been reached.
            case (byte)States.check_time_through_round:
                // End the round.
                if ((timer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0.0f) {
                    // Awards are granted the moment time runs out: one for reaching requiredScore,
                    // and a second one if numMissedTargets is still 0.
                    winner = (points >= requiredScore);

                    if (winner) {
                        GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 10);

                        if (pelsara_BombPhysics.numMissedTargets < 1) {
                            GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 8);
                        }
                    }

                    if (spawner != null) {
                        StopCoroutine(spawner);
                    }
                    ++currentState;
                }

                pelsara_BombDropUI.instance.score.text = points.ToString();
                pelsara_BombDropUI.instance.timer.text = timer.ToString("0");

                // The player hit ESC or quit round because game room is over.
                if (quitRound) {
                    pelsara_Camera_Controller.instance.lastFollowObject = Vector3.zero;
                    currentState = (byte)States.unknown;
                    StartRound();
                }
                break;

            // Call the end round functions.
            case (byte)States.call_end_round_functions:
                pelsara_BombDropUI.instance.score.text = points.ToString();
                pelsara_BombDropUI.instance.timer.text = "0";
                // Runs for one frame because the state is incremented below; roundOver stays true
                // until StartRound.
                roundOver = true;
                pelsara_Stars.instance.CheckBombReqs(points);

                if (winner) {
                    pelsara_BombDropUI.instance.DisplayNotice("<color=yellow>You</color> beat the course score!");
                    pelsara_RCAC_Specific.instance.AwardPoints(points);
                }
                else {
                    pelsara_BombDropUI.instance.DisplayNotice("<color=red>Time</color> is up!");
                }

                if (pelsara_Vehicle_Airplane.instance != null) {
                    pelsara_Vehicle_Airplane.instance.Hide_Plane_After_Round_Over();
                }
                pelsara_VoiceOver.Play_Clip(winSound, 4f);
                ++currentState;
                // The index is cast to byte below, so negative indexes are kept away from the
                // leaderboard.
                if (pelsara_GlobalVariables.controllingPlayerIndex > -1) {
                    pelsara_Leaderboards.instance.currentLeaderBoard = pelsara_Scene_Info.instance.sceneInfo.leaderBoards[2];
                    pelsara_Leaderboards.instance.Register_New_High_Score((byte)pelsara_GlobalVariables.controllingPlayerIndex, points);
                }
                break;

            // Hide all targets.
            case (byte)States.end_round:
                // Hides every target in a single frame; the spawner is already stopped, so none
                // are shown again.
                for (byte z = 0; z < maxTargets; z += 1) {
                    bombTargets[z].Hide_Target();
                }
                // Delay in seconds before the result popup is shown.
                stateTimer = 3.25f;
                pelsara_PlaneSelectionUI.canOpenPlaneSelect = false;
                ++currentState;
                break;

            case (byte)States.present_score:
                if ((stateTimer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0.0f) {
                    pelsara_UI.instance.Show_Mouse();
                    pelsara_BombDropUI.instance.FinalRoundPopup(targetHits, points);
                    stateTimer = 5.0f;
                    ++currentState;
                }
                break;

            // Wait for input before continue
            case (byte)States.wait_for_acknowledge:
                pelsara_UI.windowIsOpen = true;
                // Any of these inputs closes the popup. While pelsara_UI.inMenu is true the step
                // stays where it is and checks again next frame.
                if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape) || pelsara_BombDropUI.instance.needToClose) {
                    if (pelsara_UI.inMenu) {
                        // NOTE: Waiting for menu to close...
                    }
                    else {
                        pelsara_BombDropUI.instance.FinalRoundPopdown();
                        stateTimer = 0.5f;
                        ++currentState;
                        // The camera goes back to the default spawn view once the popup closes.
                        pelsara_Camera_Controller.instance.Set_Follow_Object_To_Default_Spawn_View();
                    }
                }
                break;

            // Removes the plane and reopens plane selection. StartRound then sets the state back
            // to warm_up, which overrides the increment.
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

        // Check altitude
        if (!canDropBomb && Unity_AirplanePhysics.instance != null) {
            if (Unity_AirplanePhysics.instance.Altitude > 2) {
                canDropBomb = true;
            }
        }
    }

    /// <summary>
    /// Hides the UI instead of destroying it; StartRound reactivates an existing inactive UI.
    /// </summary>
    private void OnDestroy() {
        if (pelsara_BombDropUI.instance != null) {
            pelsara_BombDropUI.instance.HideNotice();
            pelsara_BombDropUI.instance.gameObject.SetActive(false);
        }
        instance = null;
    }
    #endregion
    #region OTHERS
    /// <summary>
    /// bombScripts is filled in Start, so this expects Start to have created the pool. The next
    /// Update removes the plane and calls StartRound.
    /// </summary>
    public void Restart_Round() {
        if (pelsara_BombDropUI.instance != null) {
            pelsara_BombDropUI.instance.HideNotice();
        }
        currentState = (byte)States.round_status_landing;
        currentBombIndex = 0;
        for (byte i = 0; i < numBombsToPool; i += 1) {
            bombScripts[i].Put_Back_In_Pool();
        }
    }

    /// <summary>
    /// Round-robin: with 5 bombs it returns slots 0, 1, 2, 3, 4 and then 0 again. It does not check
    /// whether the returned bomb is still in use.
    /// </summary>
    public pelsara_BombPhysics Get_Next_Bomb() {
        currentBombIndex = (currentBombIndex >= numBombsToPool) ? (byte)0 : currentBombIndex;
        return bombScripts[currentBombIndex++];
    }

    /// <summary>
    /// Matches by reference; a bomb that is not in the pool is ignored.
    /// </summary>
    public void Return_Bomb(pelsara_BombPhysics bombToReturn) {
        for (byte i = 0; i < numBombsToPool; i += 1) {
            if (bombScripts[i] == bombToReturn) {
                bombScripts[i].Put_Back_In_Pool();
                break;
            }
        }
    }

    // Init a new round.
    private void StartRound() {
        // Outside bomb-drop mode the spawner is stopped and the component disables itself, which
        // stops Update.
        if (pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeBombDrop) {
            if (spawner != null) {
                StopCoroutine(spawner);
            }
            enabled = false;
            return;
        }

        // Clearing the handle lets the warm_up step start a fresh Spawner.
        if (spawner != null) {
            StopCoroutine(spawner);
            spawner = null;
        }

        // The static miss counter is reset each round because the no-miss award reads it when time
        // runs out.
        pelsara_BombPhysics.numMissedTargets = 0;
        GameManager.instance.Cancel_CoRoutines();
        pelsara_PlaneSelectionUI.isReady = false;
        pelsara_PlaneSelectionUI.Show_PlaneSelection();
        points = 0;
        targetHits = 0;
        roundOver = false;

        if (pelsara_BombDropUI.instance == null) {
            // The score and timer texts below go through pelsara_BombDropUI.instance, so they rely
            // on the new UI assigning it when it is instantiated.
            Instantiate(bombDropModeUI, pelsara_UI.instance.transform);
        }
        else {
            if (!pelsara_BombDropUI.instance.gameObject.activeSelf) {
                pelsara_BombDropUI.instance.HideNotice();
                pelsara_BombDropUI.instance.gameObject.SetActive(true);
            }
        }

        timer = roundTime;

        if (Unity_AirplanePhysics.instance != null) {
            Unity_AirplanePhysics.instance.destroyPlane = true;
        }

        pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;

        // Set the UI values for the new round.
        pelsara_BombDropUI.instance.score.text = "0";
        pelsara_BombDropUI.instance.timer.text = "-:-";

        // In the normal procedure of the round.
        quitRound = false;
        currentState = (byte)States.warm_up;

        // Audio Start
        if (pelsara_GlobalVariables.bombAudioPlayed == false) {
            StartCoroutine(StartGameAudio());
            pelsara_GlobalVariables.bombAudioPlayed = true;
        }
        // Set last, so no bomb can be dropped until the altitude check in Update passes for the
        // new plane.
        canDropBomb = false;
    }

    /// <summary>
    /// First places every target, then loops forever refilling hidden ones. If a round is
    /// restarted, the first phase also passes new positions to targets that are still visible.
    /// </summary>
    private IEnumerator Spawner() {
        byte i = 0;
        bool positionFound;
        byte j;

        while (i < maxTargets) {
            positionFound = false;

            while (!positionFound) {
                // Makes up to 10 placement attempts per frame. If all fail it waits a frame and
                // tries again, so placement never gives up.
                for (j = 0; j < 10 && !positionFound; j++) {
                    positionFound = RandomPosition();
                }

                if (!positionFound) {
                    yield return null;
                }
            }

            bombTargets[i].Show_Target(bombPosition, bombRotation);
            ++i;
        }

        while (true) {
            // While there is no plane, the refill loop waits frame by frame.
            if (Unity_AirplanePhysics.instance == null) {
                yield return null;
            }
            else {
                i = 0;
                while (i < maxTargets) {

                    if (!bombTargets[i].isVisible) {
                        // The delay comes before placement, so a hidden target reappears at least
                        // spawnSecDelay later, and several hidden targets are refilled one delay
                        // apart.
                        yield return new WaitForSeconds(spawnSecDelay);

                        positionFound = false;
                        while (!positionFound) {
                            for (j = 0; j < 10 && !positionFound; j++) {
                                positionFound = RandomPosition();
                            }

                            if (!positionFound) {
                                yield return null;
                            }
                        }

                        bombTargets[i].Show_Target(bombPosition, bombRotation);
                    }
                    ++i;
                }
                // Yielding after each pass keeps the loop from spinning within one frame when
                // every target is visible.
                yield return null;
            }
        }
    }

    /// <summary>
    /// Returns true and sets bombPosition and bombRotation only when a downward ray hits a
    /// terrain-tagged object; a miss or any other hit leaves them unchanged.
    /// </summary>
    private bool RandomPosition() {
        float pos = 0.4f;
        Vector3 randPos = Random.onUnitSphere;
        // Only x and z of the sphere point are kept, so the horizontal length is at most 1, and
        // the y of 100 is scaled along with it. With radii 20 and 70 and a random factor of 0.5
        // the scale is 45, so the ray starts 4500 units above the player and up to 45 units away
        // horizontally.
        randPos.y = 100.0f;

        // Uses the default raycast layers and an unlimited ray length.
        if (Physics.Raycast(new Ray(PlayerObjectController.instance.mainTransform.position + randPos * minSpawnRadius + randPos * (maxSpawnRadius - minSpawnRadius) * Random.Range(0.01f, 1.0f), Vector3.down), out RaycastHit hit) && hit.transform.tag == pelsara_Strings.terrainTag) {
            Vector3 dir = Random.onUnitSphere;
            dir.y = 0;
            // LookRotation of the normal times rotUp turns the target's up axis onto the surface
            // normal; the last LookRotation adds a random turn about that axis.
            bombRotation = Quaternion.LookRotation(hit.normal) * rotUp * Quaternion.LookRotation(dir);
            bombPosition.x = hit.point.x;
            // The target sits 0.4 units above the hit point.
            bombPosition.y = hit.point.y + pos;
            bombPosition.z = hit.point.z;
            return true;
        }
        return false;
    }

    // Returns multiplier for height
    public static int Multiplier(float height) {
        // Picks the entry with the highest threshold not above height, which is the smallest
        // non-negative difference. With thresholds 0, 10 and 25 giving 1, 2 and 3, a height of 17
        // gives 2. A height below every threshold, or an empty array, gives 1. When two entries
        // tie, the first listed wins. It reads the static instance, so a live controller is
        // needed.
        int mult = 1;
        float diff;
        byte i;

        float currDiff = float.MaxValue;
        for (i = 0; i < instance.hitMultipliers.Length; i++) {
            diff = height - instance.hitMultipliers[i].height;
            if (diff >= 0 && diff < currDiff) {
                mult = instance.hitMultipliers[i].multiplier;
                currDiff = diff;
            }
        }

        return mult;
    }

    private IEnumerator StartGameAudio() {
        // The clip plays 2 seconds after the first round of the session starts.
        yield return new WaitForSeconds(2.0f);
        pelsara_VoiceOver.Play_Clip(introSound, 4f);
    }
    #endregion
}
