/*
 * Saves player options and progress between runs and reads them back into the shared static game
 * state. User settings go through PlayerPrefs as keyed ints, floats and strings. A saved
 * single-player game goes through BinaryFormatter into two files under
 * Application.persistentDataPath: a full data file and a small header. Update polls the global
 * needToLoadSettings flag and, when it is set, runs Load_User_Settings, which fills the globals,
 * sets settingsLoaded and notifies other systems. Save requests come in through
 * Need_To_Save_Settings, whose coroutine waits until settingsLoaded is true so that values from
 * before the load cannot overwrite stored ones, then saves at most once every two seconds while
 * requests keep arriving.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using MelriVia;

/// <summary>
/// A MonoBehaviour that owns the save coroutine and the file methods, while most of the state it
/// reads and writes lives in static fields of pelsara_GlobalVariables, pelsara_Variables and
/// pelsara_MP.
/// </summary>
public class pelsara_Saved_Settings : MonoBehaviour
{


    /// <summary>
    /// Holds the component assigned in Awake; if several instances exist, the last one to wake
    /// replaces the others here.
    /// </summary>
    public static pelsara_Saved_Settings instance;


    //public instance properties

    public static bool settingsLoaded = false;

    //private instance properties
    private bool needToLoadSettings = true;
    /// <summary>
    /// The pending-save flag: Need_To_Save_Settings sets it and Save_User_Settings clears it at its
    /// start, so a request that arrives while the coroutine waits its two seconds causes exactly
    /// one more save.
    /// </summary>
    private bool needToSaveSettings = false;

    /// <summary>
    /// True while the Save_Settings coroutine is alive, so repeated requests only set the pending
    /// flag instead of starting parallel coroutines that would save over each other.
    /// </summary>
    private bool coRoutineRunning = false;
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Copies each persisted global into PlayerPrefs and flushes once at the end. Bools are stored
    /// as 1 or 0, and enums and bytes as their int values. Each key string must match its
    /// counterpart in Load_User_Settings exactly, or the value is saved but never read back.
    /// </summary>
    public void Save_User_Settings()
    {
        sbyte _controller = pelsara_GlobalVariables.controllingPlayerIndex;
        // Cleared before writing rather than after, so the Save_Settings loop sees false on its
        // next check unless Need_To_Save_Settings is called again during the wait.
        needToSaveSettings = false;
        PlayerPrefs.SetInt("snapCam", (pelsara_GlobalVariables.snapCam) ? 1 : 0);
        PlayerPrefs.SetInt("autoTurn", (pelsara_GlobalVariables.autoTurn) ? 1 : 0);
        PlayerPrefs.SetInt("vrChaseCamRotates", (pelsara_GlobalVariables.vrChaseCamRotates) ? 1 : 0);
        PlayerPrefs.SetInt("fixedChaseCam", (pelsara_GlobalVariables.fixedChaseCam) ? 1 : 0);
        PlayerPrefs.SetFloat("blinderValue", pelsara_GlobalVariables.blinderValue);
        PlayerPrefs.SetInt("usingAntiAliasing", (pelsara_GlobalVariables.usingAntiAliasing) ? 1 : 0);
        PlayerPrefs.SetInt("useThrustmaster", (pelsara_GlobalVariables.useThrustmaster) ? 1 : 0);
        PlayerPrefs.SetInt("useController", (pelsara_GlobalVariables.useController) ? 1 : 0);
        PlayerPrefs.SetInt("qualityLevel", pelsara_GlobalVariables.qualityLevel);
        PlayerPrefs.SetInt("swapSticks", (pelsara_GlobalVariables.swapSticks) ? 1 : 0);
        PlayerPrefs.SetInt("holdToRun", (pelsara_GlobalVariables.holdToRun) ? 1 : 0);
        PlayerPrefs.SetInt("shotVibration", (pelsara_GlobalVariables.shotVibration) ? 1 : 0);
        PlayerPrefs.SetInt("swapTriggers", (pelsara_GlobalVariables.swapTriggers) ? 1 : 0);
        PlayerPrefs.SetInt("rumbleEnabled", (pelsara_GlobalVariables.rumbleEnabled) ? 1 : 0);
        PlayerPrefs.SetInt("triggerHapticsEnabled", (pelsara_GlobalVariables.triggerHapticsEnabled) ? 1 : 0);
        PlayerPrefs.SetInt("musicEnabled", (pelsara_GlobalVariables.soundMusicEnabled) ? 1 : 0);
        PlayerPrefs.SetInt("soundEnabled", (pelsara_GlobalVariables.soundEnabled) ? 1 : 0);
        // Key and field names differ here: the bool under bombCam is dontUseBombCamera, and
        // Load_User_Settings reads it back into the same field.
        PlayerPrefs.SetInt("bombCam", (pelsara_GlobalVariables.dontUseBombCamera) ? 1 : 0);
        // The sbyte is widened to int, keeping its sign, and Load_User_Settings narrows it back to
        // sbyte.
        PlayerPrefs.SetInt("invertY", (int)pelsara_GlobalVariables.invertY);
        PlayerPrefs.SetInt("planePreview", (pelsara_GlobalVariables.hidePlaneOutOfSiteView) ? 1 : 0);
        PlayerPrefs.SetInt("planeReverse", (pelsara_GlobalVariables.planeReverse) ? 1 : 0);
        PlayerPrefs.SetInt("inputSmoothing", (pelsara_GlobalVariables.useInputSmoothing) ? 1 : 0);
        PlayerPrefs.SetInt("inputAccel", (pelsara_GlobalVariables.useInputAcceleration) ? 1 : 0);
        PlayerPrefs.SetFloat("vrAutoTurnRate", pelsara_GlobalVariables.vrAutoTurnRate);
        PlayerPrefs.SetFloat("vrAutoTurnThreshold", pelsara_GlobalVariables.vrAutoTurnThreshold);
        PlayerPrefs.SetFloat("vrAutoTurnTrim", pelsara_GlobalVariables.vrAutoTurnTrim);
        PlayerPrefs.SetFloat("vrMovementScale", pelsara_GlobalVariables.vrMovementScale);
        PlayerPrefs.SetInt("vrLookMove", (pelsara_GlobalVariables.vrUseLookMove) ? 1 : 0);
        // This key reads pelsara_Variables.vignetteActive, not a pelsara_GlobalVariables field,
        // and Load_User_Settings writes the stored value back to vignetteActive.
        PlayerPrefs.SetInt("vrUseBlinders", (pelsara_Variables.vignetteActive) ? 1 : 0);
        PlayerPrefs.SetFloat("vrBlinderMoveValue", pelsara_GlobalVariables.vrBlinderMovementValue);
        PlayerPrefs.SetFloat("vrBlinderJumpValue", pelsara_GlobalVariables.vrBlinderJumpingValue);
        PlayerPrefs.SetFloat("vrBlinderVehicleValue", pelsara_GlobalVariables.vrBlinderVehiclesValue);
        PlayerPrefs.SetFloat("vrBlinderOrientationValue", pelsara_GlobalVariables.vrBlinderOrientationValue);
        PlayerPrefs.SetFloat("vrMinOutputColor", pelsara_GlobalVariables.vrBlackLevel);
        PlayerPrefs.SetFloat("vrCameraFollowSpeed", pelsara_GlobalVariables.vrRotatePlayerCameraSpeed);
        PlayerPrefs.SetFloat("vrLookSpeed", pelsara_GlobalVariables.vrLookSpeed);
        PlayerPrefs.SetFloat("soundVolume", pelsara_GlobalVariables.volumeSound);
        PlayerPrefs.SetFloat("musicVolume", pelsara_GlobalVariables.volumeMusic);
        PlayerPrefs.SetFloat("controllerSensitivity", pelsara_GlobalVariables.controllerSensitivity);
        PlayerPrefs.SetFloat("sliderSmoothing", pelsara_GlobalVariables.inputSmoothing);
        PlayerPrefs.SetFloat("sliderAccel1", pelsara_GlobalVariables.inputAccelerationLinearity);
        PlayerPrefs.SetFloat("sliderAccel2", pelsara_GlobalVariables.inputAccelerationThreshold);
        PlayerPrefs.SetFloat("rudderAxis", pelsara_GlobalVariables.rudderMovementSensitivity);
        PlayerPrefs.SetFloat("rudderTurn", pelsara_GlobalVariables.rudderTurnSensitivity);
        PlayerPrefs.SetFloat("yawSense", pelsara_GlobalVariables.yawSensitivity);
        PlayerPrefs.SetFloat("pitchSense", pelsara_GlobalVariables.pitchSensitivity);
        PlayerPrefs.SetFloat("rollSense", pelsara_GlobalVariables.rollSensitivity);
        PlayerPrefs.SetFloat("camDist", pelsara_GlobalVariables.camDistance);
        PlayerPrefs.SetFloat("camDistFixed", pelsara_GlobalVariables.camDistanceFixed);
        PlayerPrefs.SetFloat("hotasSense", pelsara_GlobalVariables.hotasSensitivity);
        PlayerPrefs.SetFloat("mouseSense", pelsara_GlobalVariables.mouseSensitivity);
        PlayerPrefs.SetInt("itemsFoundDesert", pelsara_GlobalVariables.itemsFoundDesert);
        PlayerPrefs.SetInt("itemsFoundIsland", pelsara_GlobalVariables.itemsFoundIsland);
        PlayerPrefs.SetInt("itemsFoundNeighbourhood", pelsara_GlobalVariables.itemsFoundNeighbourhood);
        PlayerPrefs.SetInt("trialsStarsDesert", pelsara_GlobalVariables.trialStarsDesert);
        PlayerPrefs.SetInt("balloonStarsDesert", pelsara_GlobalVariables.balloonStarsDesert);
        PlayerPrefs.SetInt("ringsStarsDesert", pelsara_GlobalVariables.ringsStarsDesert);
        PlayerPrefs.SetInt("bombsStarsDesert", pelsara_GlobalVariables.bombsStarsDesert);
        PlayerPrefs.SetInt("trialsStarsIsland", pelsara_GlobalVariables.trialStarsIsland);
        PlayerPrefs.SetInt("balloonStarsIsland", pelsara_GlobalVariables.balloonStarsIsland);
        PlayerPrefs.SetInt("ringsStarsIsland", pelsara_GlobalVariables.ringsStarsIsland);
        PlayerPrefs.SetInt("bombsStarsIsland", pelsara_GlobalVariables.bombsStarsIsland);
        PlayerPrefs.SetInt("trialsStarsNeighbourhood", pelsara_GlobalVariables.trialStarsNeighbourhood);
        PlayerPrefs.SetInt("balloonStarsNeighbourhood", pelsara_GlobalVariables.balloonStarsNeighbourhood);
        PlayerPrefs.SetInt("ringsStarsNeighbourhood", pelsara_GlobalVariables.ringsStarsNeighbourhood);
        PlayerPrefs.SetInt("bombsStarsNeighbourhood", pelsara_GlobalVariables.bombsStarsNeighbourhood);
        PlayerPrefs.SetInt("trialsStarsTraining", pelsara_GlobalVariables.trialStarsTraining);
        PlayerPrefs.SetInt("balloonStarsTraining", pelsara_GlobalVariables.balloonStarsTraining);
        PlayerPrefs.SetInt("ringsStarsTraining", pelsara_GlobalVariables.ringsStarsTraining);
        PlayerPrefs.SetInt("bombsStarsTraining", pelsara_GlobalVariables.bombsStarsTraining);
        PlayerPrefs.SetInt("mpScore", pelsara_GlobalVariables.mpScore);
        // crossPlay and mpRank come from pelsara_MP, and Load_User_Settings writes them back
        // there.
        PlayerPrefs.SetInt("crossPlay", (pelsara_MP.multiplayerCrossPlay) ? 1 : 0);
        PlayerPrefs.SetInt("spRank", pelsara_GlobalVariables.spRank);
        PlayerPrefs.SetInt("mpRank", pelsara_MP.mpRank);
        PlayerPrefs.SetInt("spDefaultDifficulty", (int)pelsara_GlobalVariables.spDifficulty);
        PlayerPrefs.SetInt("rewardPoints", pelsara_GlobalVariables.rewardPoints);
        PlayerPrefs.SetInt("tokens", pelsara_GlobalVariables.tokens);
        PlayerPrefs.SetInt("ctokens", pelsara_GlobalVariables.combatTokens);
        PlayerPrefs.SetInt("cpoints", pelsara_GlobalVariables.combatPoints);
        PlayerPrefs.SetInt("earnedTokens", pelsara_GlobalVariables.earnedTokens);

        // Map keys use each map's ID from pelsara_RCAC.instance.maps, not the loop index, so a map
        // with ID 7 at index 2 writes map7Unlocked and item_7_0 through item_7_4. maps and rewards
        // each need at least mapUnlocked.Length entries, or the indexing throws before
        // PlayerPrefs.Save is reached.
        for (int i = 0; i < pelsara_GlobalVariables.mapUnlocked.Length; i++)
        {
            PlayerPrefs.SetInt("map" + pelsara_RCAC.instance.maps[i].ID.ToString() + "Unlocked", (pelsara_GlobalVariables.mapUnlocked[i]) ? 1 : 0);
            // Five item slots per map, a count fixed both here and in Load_User_Settings; each
            // availableToBeFound must hold at least five entries.
            for (int j = 0; j < 5; j++)
            {
                PlayerPrefs.SetInt("item_" + pelsara_RCAC.instance.maps[i].ID.ToString() + "_" + j.ToString(), (pelsara_GlobalVariables.rewards[i].availableToBeFound[j]) ? 1 : 0);

            }
        }
        // Planes are keyed by array index, so index 3 writes plane3Unlocked and, in the next loop,
        // plane_mp3Unlocked; reordering the plane arrays would move unlocks onto other planes.
        for (int k = 0; k < pelsara_GlobalVariables.planeUnlocked.Length; k++)
        {
            PlayerPrefs.SetInt("plane" + k.ToString() + "Unlocked", ((pelsara_GlobalVariables.planeUnlocked[k]) ? 1 : 0));
        }
        for (int k = 0; k < pelsara_GlobalVariables.planeUnlockedMultiplayer.Length; k++)
        {
            PlayerPrefs.SetInt("plane_mp" + k.ToString() + "Unlocked", ((pelsara_GlobalVariables.planeUnlockedMultiplayer[k]) ? 1 : 0));
        }
        // Rank averages are stored as a single string from Get_Rank_Averages and handed back to
        // Set_Rank_Averages on load.
        PlayerPrefs.SetString("rankAverages", pelsara_RCAC_Specific.Get_Rank_Averages());
        PlayerPrefs.SetInt("mpgp1", pelsara_GlobalVariables.mp_ffa_matches_played);
        PlayerPrefs.SetInt("mp_lastScore", pelsara_GlobalVariables.rcac_mpLastScore);
        PlayerPrefs.SetInt("mp_awards", pelsara_GlobalVariables.rcac_mpAwards);
        PlayerPrefs.SetInt("mp_taunt", pelsara_GlobalVariables.rcac_mp_taunt);
        PlayerPrefs.SetInt("mp_aceLayout", pelsara_GlobalVariables.rcac_mpAceLayoutID);
        PlayerPrefs.SetInt("mp_planeID", pelsara_GlobalVariables.rcac_mpPlaneID);
        PlayerPrefs.SetInt("mp_wins", pelsara_GlobalVariables.rcac_mpWins);
        PlayerPrefs.SetInt("mp_match", pelsara_GlobalVariables.rcac_mpMatchStart);

        PlayerPrefs.SetInt("mp_winsInRow", pelsara_GlobalVariables.rcac_mpWinsInARow);

        PlayerPrefs.SetInt("mp_banner0", pelsara_GlobalVariables.rcac_mp_banner_0);
        PlayerPrefs.SetInt("mp_banner1", pelsara_GlobalVariables.rcac_mp_banner_1);
        PlayerPrefs.SetInt("mp_banner2", pelsara_GlobalVariables.rcac_mp_banner_2);
        PlayerPrefs.SetInt("mp_banner3", pelsara_GlobalVariables.rcac_mp_banner_3);

        PlayerPrefs.SetFloat("enginesVolume", pelsara_GlobalVariables.volumeEngines);
        PlayerPrefs.SetFloat("weaponsVolume", pelsara_GlobalVariables.volumeWeapons);
        PlayerPrefs.SetInt("playerRace", (int)pelsara_GlobalVariables.currentPlayerClass);
        PlayerPrefs.SetString("playerName", pelsara_MP.currentPlayerName);
        PlayerPrefs.SetInt("playerWeapon", (int)pelsara_GlobalVariables.currentPlayerWeaponPrimary);
        PlayerPrefs.SetInt("seenMsg1", (pelsara_GlobalVariables.seenMPMessage) ? 1 : 0);
        PlayerPrefs.SetInt("seenMsg2", (pelsara_GlobalVariables.seenInfoMessage) ? 1 : 0);
        // Flushes the writes above to storage; without this call they stay in memory until Unity
        // writes PlayerPrefs itself, such as on a normal quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads each setting back into the globals, then applies quality, sets settingsLoaded and
    /// notifies listeners. Where the default argument is the current global, a missing key leaves
    /// the in-code value as it is. Where the default is a literal, the literal wins on a first run:
    /// shotVibration is on with 1 and swapSticks is off with 0.
    /// </summary>
    public void Load_User_Settings(sbyte controllerIndex)
    {

        pelsara_GlobalVariables.snapCam = ((PlayerPrefs.GetInt("snapCam", (pelsara_GlobalVariables.snapCam) ? 1 : 0)) == 1) ? true : false;
        pelsara_GlobalVariables.autoTurn = ((PlayerPrefs.GetInt("autoTurn", (pelsara_GlobalVariables.autoTurn) ? 1 : 0)) == 1) ? true : false;
        pelsara_GlobalVariables.vrChaseCamRotates = ((PlayerPrefs.GetInt("vrChaseCamRotates", (pelsara_GlobalVariables.vrChaseCamRotates) ? 1 : 0)) == 1) ? true : false;
        // fixedChaseCam, planePreview and planeReverse use a literal 0 default, so a missing key
        // turns them off regardless of their in-code value.
        pelsara_GlobalVariables.fixedChaseCam = ((PlayerPrefs.GetInt("fixedChaseCam", 0)) == 1) ? true : false;
        pelsara_GlobalVariables.hidePlaneOutOfSiteView = ((PlayerPrefs.GetInt("planePreview", 0)) == 1) ? true : false;
        pelsara_GlobalVariables.planeReverse = ((PlayerPrefs.GetInt("planeReverse", 0)) == 1) ? true : false;
        pelsara_GlobalVariables.blinderValue = PlayerPrefs.GetFloat("blinderValue", pelsara_GlobalVariables.blinderValue);
        pelsara_GlobalVariables.usingAntiAliasing = ((PlayerPrefs.GetInt("usingAntiAliasing", (pelsara_GlobalVariables.usingAntiAliasing) ? 1 : 0)) == 1) ? true : false;
        pelsara_GlobalVariables.useThrustmaster = ((PlayerPrefs.GetInt("useThrustmaster", (pelsara_GlobalVariables.useThrustmaster) ? 1 : 0)) == 1) ? true : false;
        pelsara_GlobalVariables.useController = ((PlayerPrefs.GetInt("useController", (pelsara_GlobalVariables.useController) ? 1 : 0)) == 1) ? true : false;
        pelsara_GlobalVariables.qualityLevel = (int)PlayerPrefs.GetInt("qualityLevel", pelsara_GlobalVariables.qualityLevel);
        pelsara_GlobalVariables.swapSticks = ((PlayerPrefs.GetInt("swapSticks", 0)) == 1) ? true : false;
        pelsara_GlobalVariables.holdToRun = ((PlayerPrefs.GetInt("holdToRun", 0)) == 1) ? true : false;
        pelsara_GlobalVariables.shotVibration = ((PlayerPrefs.GetInt("shotVibration", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.swapTriggers = ((PlayerPrefs.GetInt("swapTriggers", 0)) == 1) ? true : false;
        pelsara_GlobalVariables.rumbleEnabled = ((PlayerPrefs.GetInt("rumbleEnabled", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.triggerHapticsEnabled = ((PlayerPrefs.GetInt("triggerHapticsEnabled", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.soundMusicEnabled = ((PlayerPrefs.GetInt("musicEnabled", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.soundEnabled = ((PlayerPrefs.GetInt("soundEnabled", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.dontUseBombCamera = ((PlayerPrefs.GetInt("bombCam", (pelsara_GlobalVariables.dontUseBombCamera) ? 1 : 0)) == 1) ? true : false;
        // A missing invertY key gives 1, whatever the field held before.
        pelsara_GlobalVariables.invertY = (sbyte)PlayerPrefs.GetInt("invertY", 1);
        pelsara_GlobalVariables.useInputSmoothing = ((PlayerPrefs.GetInt("inputSmoothing", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.useInputAcceleration = ((PlayerPrefs.GetInt("inputAccel", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.vrAutoTurnRate = PlayerPrefs.GetFloat("vrAutoTurnRate", pelsara_GlobalVariables.vrAutoTurnRate);
        pelsara_GlobalVariables.vrAutoTurnThreshold = PlayerPrefs.GetFloat("vrAutoTurnThreshold", pelsara_GlobalVariables.vrAutoTurnThreshold);
        pelsara_GlobalVariables.vrAutoTurnTrim = PlayerPrefs.GetFloat("vrAutoTurnTrim", pelsara_GlobalVariables.vrAutoTurnTrim);
        pelsara_GlobalVariables.vrMovementScale = PlayerPrefs.GetFloat("vrMovementScale", pelsara_GlobalVariables.vrMovementScale);
        pelsara_GlobalVariables.vrUseLookMove = ((PlayerPrefs.GetInt("vrLookMove", 1)) == 1) ? true : false;
        // A missing vrUseBlinders key falls back to pelsara_GlobalVariables.vrUseBlinders, but the
        // result goes to pelsara_Variables.vignetteActive, the same field Save_User_Settings
        // writes from.
        pelsara_Variables.vignetteActive = ((PlayerPrefs.GetInt("vrUseBlinders", (pelsara_GlobalVariables.vrUseBlinders) ? 1 : 0)) == 1) ? true : false;
        pelsara_GlobalVariables.vrBlinderMovementValue = PlayerPrefs.GetFloat("vrBlinderMoveValue", pelsara_GlobalVariables.vrBlinderMovementValue);
        pelsara_GlobalVariables.vrBlinderJumpingValue = PlayerPrefs.GetFloat("vrBlinderJumpValue", pelsara_GlobalVariables.vrBlinderJumpingValue);
        pelsara_GlobalVariables.vrBlinderVehiclesValue = PlayerPrefs.GetFloat("vrBlinderVehicleValue", pelsara_GlobalVariables.vrBlinderVehiclesValue);
        pelsara_GlobalVariables.vrBlinderOrientationValue = PlayerPrefs.GetFloat("vrBlinderOrientationValue", pelsara_GlobalVariables.vrBlinderOrientationValue);
        pelsara_GlobalVariables.vrBlackLevel = PlayerPrefs.GetFloat("vrMinOutputColor", pelsara_GlobalVariables.vrBlackLevel);
        pelsara_GlobalVariables.vrRotatePlayerCameraSpeed = PlayerPrefs.GetFloat("vrCameraFollowSpeed", pelsara_GlobalVariables.vrRotatePlayerCameraSpeed);
        pelsara_GlobalVariables.vrLookSpeed = PlayerPrefs.GetFloat("vrLookSpeed", pelsara_GlobalVariables.vrLookSpeed);
        pelsara_GlobalVariables.volumeSound = PlayerPrefs.GetFloat("soundVolume", pelsara_GlobalVariables.volumeSound);
        pelsara_GlobalVariables.volumeMusic = PlayerPrefs.GetFloat("musicVolume", pelsara_GlobalVariables.volumeMusic);
        // Target and current music volume are set to the loaded volume too, so all three music
        // volume fields agree right after loading.
        pelsara_GlobalVariables.targetMusicVolume = pelsara_GlobalVariables.volumeMusic;
        pelsara_GlobalVariables.currentMusicVolume = pelsara_GlobalVariables.volumeMusic;
        pelsara_GlobalVariables.controllerSensitivity = PlayerPrefs.GetFloat("controllerSensitivity", pelsara_GlobalVariables.controllerSensitivity);
        pelsara_GlobalVariables.inputSmoothing = PlayerPrefs.GetFloat("sliderSmoothing", pelsara_GlobalVariables.inputSmoothing);
        pelsara_GlobalVariables.inputAccelerationLinearity = PlayerPrefs.GetFloat("sliderAccel1", pelsara_GlobalVariables.inputAccelerationLinearity);
        pelsara_GlobalVariables.inputAccelerationThreshold = PlayerPrefs.GetFloat("sliderAccel2", pelsara_GlobalVariables.inputAccelerationThreshold);
        pelsara_GlobalVariables.rudderMovementSensitivity = PlayerPrefs.GetFloat("rudderAxis", pelsara_GlobalVariables.rudderMovementSensitivity);
        pelsara_GlobalVariables.rudderTurnSensitivity = PlayerPrefs.GetFloat("rudderTurn", pelsara_GlobalVariables.rudderTurnSensitivity);
        pelsara_GlobalVariables.hotasSensitivity = PlayerPrefs.GetFloat("hotasSense", pelsara_GlobalVariables.hotasSensitivity);
        pelsara_GlobalVariables.mouseSensitivity = PlayerPrefs.GetFloat("mouseSense", pelsara_GlobalVariables.mouseSensitivity);
        pelsara_GlobalVariables.yawSensitivity = PlayerPrefs.GetFloat("yawSense", pelsara_GlobalVariables.yawSensitivity);
        pelsara_GlobalVariables.rollSensitivity = PlayerPrefs.GetFloat("rollSense", pelsara_GlobalVariables.rollSensitivity);
        pelsara_GlobalVariables.pitchSensitivity = PlayerPrefs.GetFloat("pitchSense", pelsara_GlobalVariables.pitchSensitivity);
        pelsara_GlobalVariables.camDistance = PlayerPrefs.GetFloat("camDist", pelsara_GlobalVariables.camDistance);
        pelsara_GlobalVariables.camDistanceFixed = PlayerPrefs.GetFloat("camDistFixed", pelsara_GlobalVariables.camDistanceFixed);
        pelsara_GlobalVariables.itemsFoundDesert = (int)PlayerPrefs.GetInt("itemsFoundDesert", pelsara_GlobalVariables.itemsFoundDesert);
        pelsara_GlobalVariables.itemsFoundIsland = (int)PlayerPrefs.GetInt("itemsFoundIsland", pelsara_GlobalVariables.itemsFoundIsland);
        pelsara_GlobalVariables.itemsFoundNeighbourhood = (int)PlayerPrefs.GetInt("itemsFoundNeighbourhood", pelsara_GlobalVariables.itemsFoundNeighbourhood);
        pelsara_GlobalVariables.trialStarsDesert = (int)PlayerPrefs.GetInt("trialsStarsDesert", pelsara_GlobalVariables.trialStarsDesert);
        pelsara_GlobalVariables.balloonStarsDesert = (int)PlayerPrefs.GetInt("balloonStarsDesert", pelsara_GlobalVariables.balloonStarsDesert);
        pelsara_GlobalVariables.ringsStarsDesert = (int)PlayerPrefs.GetInt("ringsStarsDesert", pelsara_GlobalVariables.ringsStarsDesert);
        pelsara_GlobalVariables.bombsStarsDesert = (int)PlayerPrefs.GetInt("bombsStarsDesert", pelsara_GlobalVariables.bombsStarsDesert);
        pelsara_GlobalVariables.trialStarsIsland = (int)PlayerPrefs.GetInt("trialsStarsIsland", pelsara_GlobalVariables.trialStarsIsland);
        pelsara_GlobalVariables.balloonStarsIsland = (int)PlayerPrefs.GetInt("balloonStarsIsland", pelsara_GlobalVariables.balloonStarsIsland);
        pelsara_GlobalVariables.ringsStarsIsland = (int)PlayerPrefs.GetInt("ringsStarsIsland", pelsara_GlobalVariables.ringsStarsIsland);
        pelsara_GlobalVariables.bombsStarsIsland = (int)PlayerPrefs.GetInt("bombsStarsIsland", pelsara_GlobalVariables.bombsStarsIsland);
        pelsara_GlobalVariables.trialStarsNeighbourhood = (int)PlayerPrefs.GetInt("trialsStarsNeighbourhood", pelsara_GlobalVariables.trialStarsNeighbourhood);
        pelsara_GlobalVariables.balloonStarsNeighbourhood = (int)PlayerPrefs.GetInt("balloonStarsNeighbourhood", pelsara_GlobalVariables.balloonStarsNeighbourhood);
        pelsara_GlobalVariables.ringsStarsNeighbourhood = (int)PlayerPrefs.GetInt("ringsStarsNeighbourhood", pelsara_GlobalVariables.ringsStarsNeighbourhood);
        pelsara_GlobalVariables.bombsStarsNeighbourhood = (int)PlayerPrefs.GetInt("bombsStarsNeighbourhood", pelsara_GlobalVariables.bombsStarsNeighbourhood);
        pelsara_GlobalVariables.trialStarsTraining = (int)PlayerPrefs.GetInt("trialsStarsTraining", pelsara_GlobalVariables.trialStarsTraining);
        pelsara_GlobalVariables.balloonStarsTraining = (int)PlayerPrefs.GetInt("balloonStarsTraining", pelsara_GlobalVariables.balloonStarsTraining);
        pelsara_GlobalVariables.ringsStarsTraining = (int)PlayerPrefs.GetInt("ringsStarsTraining", pelsara_GlobalVariables.ringsStarsTraining);
        pelsara_GlobalVariables.bombsStarsTraining = (int)PlayerPrefs.GetInt("bombsStarsTraining", pelsara_GlobalVariables.bombsStarsTraining);
        // mpScore, spRank and mpRank default to 0 when their keys are absent.
        pelsara_GlobalVariables.mpScore = PlayerPrefs.GetInt("mpScore", 0);
        pelsara_MP.multiplayerCrossPlay = ((PlayerPrefs.GetInt("crossPlay", 1)) == 1) ? true : false;
        pelsara_GlobalVariables.spRank = PlayerPrefs.GetInt("spRank", 0);
        pelsara_MP.mpRank = PlayerPrefs.GetInt("mpRank", 0);
        // Difficulty is narrowed to a byte, and a missing key gives 1.
        pelsara_GlobalVariables.spDifficulty = (byte)PlayerPrefs.GetInt("spDefaultDifficulty", 1);
        // Ranks are capped from above only: a stored 30 becomes 22, while anything below 22 is
        // kept as stored.
        if (pelsara_GlobalVariables.spRank >= 22)
        {
            pelsara_GlobalVariables.spRank = 22;
        }
        if (pelsara_MP.mpRank >= 22)
        {
            pelsara_MP.mpRank = 22;
        }

        // An empty string is passed when no rankAverages key exists.
        pelsara_RCAC_Specific.Set_Rank_Averages(PlayerPrefs.GetString("rankAverages", ""));
        // Multiplayer stats and banners keep their current in-code values when their keys are
        // absent.
        pelsara_GlobalVariables.mp_ffa_matches_played = PlayerPrefs.GetInt("mpgp1", pelsara_GlobalVariables.mp_ffa_matches_played);
        pelsara_GlobalVariables.rcac_mpLastScore = PlayerPrefs.GetInt("mp_lastScore", pelsara_GlobalVariables.rcac_mpLastScore);
        pelsara_GlobalVariables.rcac_mpAwards = PlayerPrefs.GetInt("mp_awards", pelsara_GlobalVariables.rcac_mpAwards);
        pelsara_GlobalVariables.rcac_mp_taunt = PlayerPrefs.GetInt("mp_taunt", pelsara_GlobalVariables.rcac_mp_taunt);
        pelsara_GlobalVariables.rcac_mpAceLayoutID = PlayerPrefs.GetInt("mp_aceLayout", pelsara_GlobalVariables.rcac_mpAceLayoutID);
        pelsara_GlobalVariables.rcac_mpPlaneID = PlayerPrefs.GetInt("mp_planeID", pelsara_GlobalVariables.rcac_mpPlaneID);
        pelsara_GlobalVariables.rcac_mpWins = PlayerPrefs.GetInt("mp_wins", pelsara_GlobalVariables.rcac_mpWins);
        pelsara_GlobalVariables.rcac_mpMatchStart = PlayerPrefs.GetInt("mp_match", pelsara_GlobalVariables.rcac_mpMatchStart);
        pelsara_GlobalVariables.rcac_mpWinsInARow = PlayerPrefs.GetInt("mp_winsInRow", pelsara_GlobalVariables.rcac_mpWinsInARow);
        pelsara_GlobalVariables.rcac_mp_banner_0 = PlayerPrefs.GetInt("mp_banner0", pelsara_GlobalVariables.rcac_mp_banner_0);
        pelsara_GlobalVariables.rcac_mp_banner_1 = PlayerPrefs.GetInt("mp_banner1", pelsara_GlobalVariables.rcac_mp_banner_1);
        pelsara_GlobalVariables.rcac_mp_banner_2 = PlayerPrefs.GetInt("mp_banner2", pelsara_GlobalVariables.rcac_mp_banner_2);
        pelsara_GlobalVariables.rcac_mp_banner_3 = PlayerPrefs.GetInt("mp_banner3", pelsara_GlobalVariables.rcac_mp_banner_3);


        pelsara_GlobalVariables.volumeEngines = PlayerPrefs.GetFloat("enginesVolume", pelsara_GlobalVariables.volumeEngines);
        pelsara_GlobalVariables.volumeWeapons = PlayerPrefs.GetFloat("weaponsVolume", pelsara_GlobalVariables.volumeWeapons);
        // Weapon audio reads its own static masterVolume, so the loaded weapons volume is copied
        // there.
        MelriVia.pelsara_Weapon.masterVolume = pelsara_GlobalVariables.volumeWeapons;

        // Runs after snapCam has been loaded, so with autoTurn on, snapCam ends up false whatever
        // was stored, and the two never both load as true.
        if (pelsara_GlobalVariables.autoTurn)
        {
            pelsara_GlobalVariables.snapCam = false;
        }
        // playerRace holds currentPlayerClass narrowed to a byte; missing class and weapon keys
        // both give 0.
        pelsara_GlobalVariables.currentPlayerClass = (byte)PlayerPrefs.GetInt("playerRace", 0);
        pelsara_GlobalVariables.currentPlayerWeaponPrimary = (byte)PlayerPrefs.GetInt("playerWeapon", 0);
        pelsara_GlobalVariables.seenMPMessage = ((PlayerPrefs.GetInt("seenMsg1", 0)) == 1) ? true : false;
        pelsara_GlobalVariables.seenInfoMessage = ((PlayerPrefs.GetInt("seenMsg2", 0)) == 1) ? true : false;
        // Token and point counters use literal 0 defaults, so a fresh install starts with none,
        // whatever the in-code values are.
        pelsara_GlobalVariables.rewardPoints = PlayerPrefs.GetInt("rewardPoints", 0);
        pelsara_GlobalVariables.tokens = PlayerPrefs.GetInt("tokens", 0);
        pelsara_GlobalVariables.earnedTokens = PlayerPrefs.GetInt("earnedTokens", 0);
        pelsara_GlobalVariables.combatTokens = PlayerPrefs.GetInt("ctokens", 0);
        pelsara_GlobalVariables.combatPoints = PlayerPrefs.GetInt("cpoints", 0);
        // Uses the same ID-based keys as Save_User_Settings; a missing map key reads as locked
        // (0), and a missing item key reads as still available (1).
        for (int i = 0; i < pelsara_GlobalVariables.mapUnlocked.Length; i++)
        {
            pelsara_GlobalVariables.mapUnlocked[i] = ((PlayerPrefs.GetInt("map" + pelsara_RCAC.instance.maps[i].ID.ToString() + "Unlocked", 0)) == 1) ? true : false;
            for (int j = 0; j < 5; j++)
            {
                pelsara_GlobalVariables.rewards[i].availableToBeFound[j] = ((PlayerPrefs.GetInt("item_" + pelsara_RCAC.instance.maps[i].ID.ToString() + "_" + j.ToString(), 1)) == 1) ? true : false;
            }
        }
        // Set after the loop so the first map is unlocked even when the stored value was 0.
        pelsara_GlobalVariables.mapUnlocked[0] = true;
        for (int i = 0; i < pelsara_GlobalVariables.planeUnlocked.Length; i++)
        {
            pelsara_GlobalVariables.planeUnlocked[i] = ((PlayerPrefs.GetInt("plane" + i.ToString() + "Unlocked", 0)) == 1) ? true : false;
        }
        // The plane at index 0 is forced unlocked after loading, overriding any stored 0.
        pelsara_GlobalVariables.planeUnlocked[0] = true;
        for (int i = 0; i < pelsara_GlobalVariables.planeUnlockedMultiplayer.Length; i++)
        {
            pelsara_GlobalVariables.planeUnlockedMultiplayer[i] = ((PlayerPrefs.GetInt("plane_mp" + i.ToString() + "Unlocked", 0)) == 1) ? true : false;
        }
        // Multiplayer planes at indices 0, 4 and 5 are forced unlocked, which needs
        // planeUnlockedMultiplayer to have at least six entries.
        pelsara_GlobalVariables.planeUnlockedMultiplayer[0] = true;
        pelsara_GlobalVariables.planeUnlockedMultiplayer[4] = true;
        pelsara_GlobalVariables.planeUnlockedMultiplayer[5] = true;
        pelsara_GlobalVariables.defaultPlayerSettingsLoaded = true;
        // Clearing the global flag stops Update from loading again on the next frame.
        pelsara_GlobalVariables.needToLoadSettings = false;
        // Quality is applied only after qualityLevel has been read from PlayerPrefs.
        pelsara_Quality.instance.Set_Quality_Level_By_Index(pelsara_GlobalVariables.qualityLevel);
        // Lets Save_Settings move past its wait. It is set before Settings_Loaded and the event so
        // that their handlers already see it as true and any save they request can proceed.
        settingsLoaded = true;
        pelsara_Main_Game.instance.Settings_Loaded();

        // The null check skips the call when nothing has subscribed.
        if (pelsara_Variables.event_Settings_Loaded != null)
        {
            pelsara_Variables.event_Settings_Loaded.Invoke();

        }
    }

    /// <summary>
    /// Writes both save files, then also flushes PlayerPrefs so that pending preference writes
    /// reach storage together with the game data.
    /// </summary>
    public void Save_Game(pelsara_GlobalVariables.Save_Game_Data gameData)
    {
        Save_Game_Data_File(gameData);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns null when savedGame.dat does not exist, so callers must check for null.
    /// </summary>
    public pelsara_GlobalVariables.Save_Game_Data Load_Game()
    {
        return Load_Game_Data_File();
    }

    /// <summary>
    /// Polls every frame, but the load runs only once each time the global flag is set, because
    /// Load_User_Settings clears it. Update_Points runs after the load so it works on the loaded
    /// values.
    /// </summary>
    void Update()
    {
        if (pelsara_GlobalVariables.needToLoadSettings)
        {
            Load_User_Settings(pelsara_GlobalVariables.controllingPlayerIndex);
            pelsara_RewardTokens.instance.Update_Points();
        }

    }

    /// <summary>
    /// Requests a save. With settings loaded, the first call saves at once and clears the flag;
    /// calls in the next two seconds set it again, so one more save follows at the two-second mark,
    /// and the coroutine ends after a further two seconds without requests.
    /// </summary>
    public void Need_To_Save_Settings()
    {
        needToSaveSettings = true;
        if (!coRoutineRunning)
        {
            StartCoroutine(Save_Settings());
        }
    }


    //private instance methods
    IEnumerator Save_Settings()
    {
        // Before the first load finishes, it checks every half second so no save can replace
        // stored PlayerPrefs with pre-load values; after that it saves in a loop, two seconds
        // apart, until a wait passes with no new request.
        coRoutineRunning = true;
        while (!settingsLoaded)
        {
            yield return new WaitForSeconds(0.5f);
        }
        while (needToSaveSettings == true)
        {
            Save_User_Settings();
            yield return new WaitForSeconds(2f);
        }
        // Cleared only when the loop exits, so a request arriving after this point starts a fresh
        // coroutine.
        coRoutineRunning = false;

    }

    //file methods
    public void Save_Game_Data_File(pelsara_GlobalVariables.Save_Game_Data gameDataToSave)
    {
        // Writes the full game data to savedGame.dat, then a header holding only curMap, curLevel
        // and spLevelStartingScore to savedGameHeader.dat; File.Create replaces any existing file.
        // Load_Game_Save_Header reads just the header, so level, map and score can be restored
        // without the full save.
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/savedGame.dat");
        bf.Serialize(file, gameDataToSave);
        file.Close();
        pelsara_GlobalVariables.Save_Game_Data_Header headerData = new pelsara_GlobalVariables.Save_Game_Data_Header(gameDataToSave.curMap, gameDataToSave.curLevel, gameDataToSave.spLevelStartingScore);
        file = File.Create(Application.persistentDataPath + "/savedGameHeader.dat");
        bf.Serialize(file, headerData);
        file.Close();

    }

    /// <summary>
    /// Uses the restricting binder so only the two save types can be created; a missing file gives
    /// null, while a corrupt or foreign file surfaces as an exception from Deserialize rather than
    /// as null.
    /// </summary>
    public pelsara_GlobalVariables.Save_Game_Data Load_Game_Data_File()
    {

        if (File.Exists(Application.persistentDataPath + "/savedGame.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new Save_Data_Binder();
            FileStream file = File.Open(Application.persistentDataPath + "/savedGame.dat", FileMode.Open);
            // The cast expects a Save_Game_Data root; the binder also accepts the header type, so
            // a header-shaped file here would pass the binder and fail at this cast.
            pelsara_GlobalVariables.Save_Game_Data data = (pelsara_GlobalVariables.Save_Game_Data)bf.Deserialize(file);
            file.Close();
            return data;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Requires both files, so if either is missing this returns false, even though
    /// Load_Game_Data_File alone would still read the data file.
    /// </summary>
    public bool Saved_Game_Exists()
    {
        return File.Exists(Application.persistentDataPath + "/savedGame.dat") && File.Exists(Application.persistentDataPath + "/savedGameHeader.dat");
    }

    /// <summary>
    /// Reads only the header and copies its level, map and starting score into the single-player
    /// globals; when the header file is missing it does nothing and leaves those globals as they
    /// were.
    /// </summary>
    public void Load_Game_Save_Header()
    {
        if (File.Exists(Application.persistentDataPath + "/savedGameHeader.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new Save_Data_Binder();
            FileStream file = File.Open(Application.persistentDataPath + "/savedGameHeader.dat", FileMode.Open);
            pelsara_GlobalVariables.Save_Game_Data_Header data = (pelsara_GlobalVariables.Save_Game_Data_Header)bf.Deserialize(file);
            file.Close();
            pelsara_GlobalVariables.spLevel = data.curLevel;
            pelsara_GlobalVariables.spMap = data.curMap;
            pelsara_GlobalVariables.levelStartingScore = data.spLevelStartingScore;
        }
    }

    /// <summary>
    /// Limits deserialization to the two save types, matched by full type name only. The assembly
    /// name is ignored, so saves still bind after the assembly changes, and any other type name in
    /// the stream throws SerializationException, which ends the load.
    /// </summary>
    private sealed class Save_Data_Binder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(pelsara_GlobalVariables.Save_Game_Data).FullName) return typeof(pelsara_GlobalVariables.Save_Game_Data);
            if (typeName == typeof(pelsara_GlobalVariables.Save_Game_Data_Header).FullName) return typeof(pelsara_GlobalVariables.Save_Game_Data_Header);
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }
}
