using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using Photon.Realtime;
using UnityEngine.EventSystems;
using UnityEngine.Audio;
using TMPro;

#if MEC
using MovementEffects;
#endif

public class pelsara_Main_Game : MonoBehaviour
{
    public static pelsara_Main_Game instance;

    public static bool isGamePlayActiveAndNotPaused;
    public static bool needToPauseGamePlay;

    [System.NonSerialized]
    public char[] charArray = new char[charArrayLen];

    public const byte charArrayLen = 20;

    public const string emptyString = "";

    public const float OneSixtiethSecond = 1f / 60f;

    [System.NonSerialized]
    public bool mainPlayerIsDead = true;

    #region Layers  
    [System.NonSerialized]
    public static int layerLocalPlayer = 0;

    [System.NonSerialized]
    public static int layerRemotePlayer = 0;

    [System.NonSerialized]
    public static int layerDefault = 0;

    [System.NonSerialized]
    public static int layerUI = 0;

    [System.NonSerialized]
    public static int layerBallistics = 0;

    [System.NonSerialized]
    public static int layerNonGeometry = 0;

    [System.NonSerialized]
    public static int layerWeapon = 0;

    [System.NonSerialized]
    public static int layerBulletWhiz = 0;

    [System.NonSerialized]
    public static int layerPlayerBLocker = 0;
    #endregion
    public int audioPriority_Weapon = 120;

    [System.NonSerialized]
    public static float deltaTimeGamePlay = 0.001f;

    [System.NonSerialized]
    public static float deltaTimeRealTime = 0.001f;

    [System.NonSerialized]
    public static float timeSinceLevelLoad = 0f;

    [System.NonSerialized]
    public static float realTimeSinceStartUp = 0f;

    [System.NonSerialized]
    public static float fixedDeltaTimeGamePlay = 0.001f;

    [System.NonSerialized]
    public static float fixedUpdateTimeSqrdInverse = 0.00001f;

    // Time step of the updates that run at 30 frames a second
    [System.NonSerialized]
    public static float frequency30FPS = 1f / 30f;

    [System.NonSerialized]
    public float timeLevelWasLoaded;

    [System.NonSerialized]
    public byte numMPGameLevels;

    [System.NonSerialized]
    public byte numGameModes;

    [System.NonSerialized]
    public byte numVehicleTypes;

    [System.NonSerialized]
    public static Quaternion identityQuaternion = Quaternion.identity;

    [Space]
    [Header("Player Prefabs")]
    public GameObject[] localPlayerPrefabs;
    public GameObject[] localPlayerPrefabsVR;
    public GameObject[] remotePlayerPrefabs;
    public GameObject[] remotePlayerTeamPrefabs;

    [Space]
    [Header("Animation Curves")]
    public AnimationCurve playerControlsAccelerationCurve;
    public AnimationCurve impactForceCurve;
    public AnimationCurve vehicleSteeringSensitivity;
    public AnimationCurve uiPanelCurve;

    [Space]
    [Header("Player Classes")]
    public pelsara_Data_Player_Class[] playerClasses;

    [Space]
    public LayerMask layerMask_No_Decals;

    [Space]
    public LayerMask layerMask_Explosion;

    [Space]
    public LayerMask layerMask_LocalPlayer;

    [Space]
    public LayerMask layerMask_RemotePlayer;

    [Space]
    public LayerMask layerMask_Main;

    [Space]
    public LayerMask layerMask_Default;

    [Space]
    public LayerMask layerMask_UI;

    [Space]
    public LayerMask layerMaskAllPlayers;

    [Space]
    public LayerMask layerMask_Ballistics;

    [Space]
    public LayerMask layerMaskGeometryOnly;

    [Space]
    public LayerMask layerMask_NonGeometry;

    [Space]
    public LayerMask layerMask_Weapon;

    [Space]
    public LayerMask layerMask_BulletWhiz;

    [Space]
    public LayerMask layerMask_PlayerBlocker;

    [Space]
    public GameObject weaponPickupPrefab;
    public GameObject ammoPickupPrefab;
    public GameObject healthPickupPrefab;
    public GameObject goldPickupPrefab;
    public GameObject ammoPickupCurrentWeaponPrefab;

    [System.Serializable]
    public class game_level_info
    {
        public byte gameIndex;
        public pelsara_Data_Online_Game[] gameModes;
    }
    public game_level_info[] gameLevelsMP;

    [System.Serializable]
    public class game_mode_info
    {
        public byte lobbySceneIndex;
        public pelsara_Data_Online_Game gameMode;
    }
    public game_mode_info[] gameModesInfo;

    [System.NonSerialized]
    public static WaitForSeconds waitFor30FPS = new WaitForSeconds((1f / 30f));
    [System.NonSerialized]
    public static WaitForSeconds waitFor60FPS = new WaitForSeconds((1f / 60f));
    [System.NonSerialized]
    public static WaitForSeconds waitForQuarterSecond = new WaitForSeconds((1f / 4));
    [System.NonSerialized]
    public static WaitForSeconds waitForHalfSecond = new WaitForSeconds((1f / 2));
    [System.NonSerialized]
    public static WaitForSeconds waitFor1Second = new WaitForSeconds(1f);
    [System.NonSerialized]
    public static WaitForSeconds waitFor10Seconds = new WaitForSeconds(10f);
    [System.NonSerialized]
    public static WaitForEndOfFrame waitForEndOfFrame;

    public pelsara_Data_Online_Game[] allGameModes;

    public static string mainPlayerTag = "Player";

    public static string stringMedicHealing = "Healing Teammate";
    public static string stringCapture = "Capture Progress";

    public static Color allyColor = new Color(0f, 1f, 0f, 0.8f);
    public static Color squadColor = Color.yellow;

    [System.NonSerialized]
    public static float infinity;

    public Collider[] nonAllocColliderBuffer;

    void Awake()
    {
        instance = this;

        infinity = Mathf.Infinity;

        for (int i = 0; i < 32; i++)
        {
            int layer = 1 << i;

            if (layer == layerMask_LocalPlayer)
                layerLocalPlayer = i;

            if (layer == layerMask_RemotePlayer)
                layerRemotePlayer = i;

            if (layer == layerMask_Default)
                layerDefault = i;

            if (layer == layerMask_UI)
                layerUI = i;

            if (layer == layerMask_Ballistics)
                layerBallistics = i;

            if (layer == layerMask_NonGeometry)
                layerNonGeometry = i;

            if (layer == layerMask_Weapon)
                layerWeapon = i;

            if (layer == layerMask_BulletWhiz)
                layerBulletWhiz = i;

            if (layer == layerMask_PlayerBlocker)
                layerPlayerBLocker = i;
        }

        numMPGameLevels = (byte)gameLevelsMP.Length;

        nonAllocColliderBuffer = new Collider[50];
    }

    void Update()
    {
        isGamePlayActiveAndNotPaused = !needToPauseGamePlay && !pelsara_GlobalVariables.systemDialogOpen;

        needToPauseGamePlay = false;

        deltaTimeRealTime = Time.deltaTime;
        deltaTimeGamePlay = isGamePlayActiveAndNotPaused ? deltaTimeRealTime : 0f;

        timeSinceLevelLoad = Time.timeSinceLevelLoad;

        realTimeSinceStartUp = Time.realtimeSinceStartup;
    }

    public void FixedUpdate()
    {
        fixedDeltaTimeGamePlay = isGamePlayActiveAndNotPaused ? Time.fixedDeltaTime : 0f;

        fixedUpdateTimeSqrdInverse = 1f / (fixedDeltaTimeGamePlay * fixedDeltaTimeGamePlay);
    }

    public byte Set_Character_Array_To_Float(float f1, sbyte decimalPoints)
    {
        byte byteTotalLength;

        int i;

        int maxLength = 10;

        int length, f1int;

        float absoluteFloat = f1 < 0f ? -f1 : f1;

        for (i = 0; i < decimalPoints; i++)
            absoluteFloat *= 10f;

        f1int = (int)Mathf.Round(absoluteFloat);

        if (f1int == 0)
        {
            charArray[0] = '0';
            charArray[1] = '\0';
            return 1;
        }

        length = decimalPoints > 0 ? 2 : 1;
        if (f1 < 0f)
        {
            charArray[0] = '-';
            length++;
        }
        for (; maxLength <= f1int; length++)
        {
            maxLength *= 10;
        }
        if (decimalPoints > 0 && length < decimalPoints + (f1 < 0f ? 3 : 2))
            length = decimalPoints + (f1 < 0f ? 3 : 2);

        byteTotalLength = (byte)length;

        charArray[length--] = '\0';
        for (; f1int != 0 || decimalPoints >= 0; f1int = f1int / 10)
        {
            charArray[length--] = (char)((f1int % 10) + 48);

            if (--decimalPoints == 0)
            {
                charArray[length--] = '.';
            }
        }

        return byteTotalLength;
    }

    public byte Set_Character_Array_To_Int(int intValue)
    {
        byte byteTotalLength;

        int maxLength = 10;

        int i = 1, length;

        int absoluteValue = intValue < 0f ? -intValue : intValue;

        if (absoluteValue == 0)
        {
            charArray[0] = '0';
            charArray[1] = '\0';
            return 1;
        }

        if (intValue < 0)
        {
            charArray[0] = '-';
            i++;
        }
        for (length = i; maxLength <= absoluteValue; length++)
        {
            maxLength *= 10;
        }

        byteTotalLength = (byte)length;

        charArray[length--] = '\0';
        for (; absoluteValue != 0; absoluteValue = absoluteValue / 10)
        {
            charArray[length--] = (char)((absoluteValue % 10) + 48);
        }

        return byteTotalLength;
    }

    public byte Set_Character_Array_To_Time(float f1)
    {
        bool showHours = false;

        byte index;

        int totalSeconds = (int)Mathf.Round(f1 >= 0f ? f1 : -f1);
        totalSeconds = totalSeconds < 360000 ? totalSeconds : 359999;

        int hours = totalSeconds / 3600;
        totalSeconds -= hours * 3600;

        int minutes = totalSeconds / 60;
        int seconds = totalSeconds % 60;

        if (totalSeconds + hours == 0)
        {
            charArray[0] = '0';
            charArray[1] = ':';
            charArray[2] = '0';
            charArray[3] = '0';
            charArray[4] = '\0';
            return 4;
        }

        index = 0;
        showHours = hours > 0;

        if (hours > 9)
        {
            charArray[1] = (char)((hours % 10) + 48);
            hours /= 10;
            charArray[0] = (char)((hours % 10) + 48);
            charArray[2] = ':';
            index = 3;
        }
        else if (hours > 0)
        {
            charArray[0] = (char)(hours + 48);
            charArray[1] = ':';
            index = 2;
        }

        if (minutes > 9 | showHours)
        {
            index++;
            charArray[index--] = (char)((minutes % 10) + 48);
            minutes /= 10;
            charArray[index] = (char)((minutes % 10) + 48);
            index += 2;
            charArray[index++] = ':';
        }
        else
        {
            charArray[index++] = (char)(minutes + 48);
            charArray[index++] = ':';
        }

        index += 2;
        charArray[index--] = '\0';
        charArray[index--] = (char)((seconds % 10) + 48);
        seconds /= 10;
        charArray[index] = (char)(seconds + 48);

        return (byte)(index + 2);
    }

    public static int Get_Layer(LayerMask layerMaskContainingSingleLayer)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((1 << i) == layerMaskContainingSingleLayer)
            {
                return i;
            }
        }

        return 0;
    }

    public delegate void CB_Game_Event();
    public delegate void CB_Main_Player_Dies();
    public delegate void CB_Main_Player_Respawns();

    public CB_New_Main_Player cbMainPlayerCreated;

    public CB_Main_Player_Respawns cbMainPlayerRespawns;
    public CB_Main_Player_Dies cbMainPlayerDied;

    public CB_Game_Event cb_MP_RoundOver;

    public CB_Game_Event cb_LoadStarting;

    public CB_Game_Event cb_QuitingGameplay;

    public CB_Game_Event cb_OptionsLoaded;

    public CB_Game_Event cb_SettingsLoaded;

    public delegate void CB_Player_Gold_Incremented(int amount);
    public CB_Player_Gold_Incremented cb_PlayerGoldIncremented;

    public void Settings_Loaded()
    {
        if (cb_SettingsLoaded != null)
            cb_SettingsLoaded();
    }

    public void Main_Player_Receives_Gold(int amount)
    {
        if (cb_PlayerGoldIncremented != null)
            cb_PlayerGoldIncremented.Invoke(amount);
    }

    public void Exiting_Game_Level()
    {
        isGamePlayActiveAndNotPaused = true;

        if (cb_QuitingGameplay != null)
            cb_QuitingGameplay();
    }

    public delegate void CB_New_Main_Player(pelsara_MainPlayer_Player newPlayer);

    public void Main_Player_Respawned()
    {
        if (cbMainPlayerRespawns != null)
            cbMainPlayerRespawns();

        mainPlayerIsDead = false;
    }

    public void Main_Player_Died()
    {
        if (cbMainPlayerDied != null)
            cbMainPlayerDied();

        mainPlayerIsDead = true;
    }

    public void MP_Game_Over()
    {
        if (cb_MP_RoundOver != null)
            cb_MP_RoundOver();
    }

    public delegate void CB_Option_Change(byte optionID);
    public CB_Option_Change cb_OptionsChanged;

    public void Options_Changed(byte optionID)
    {
        if (cb_OptionsChanged != null)
            cb_OptionsChanged(optionID);
    }

    public void Options_Loaded()
    {
        if (cb_OptionsLoaded != null)
            cb_OptionsLoaded();
    }

    public void Scene_Loading()
    {
        isGamePlayActiveAndNotPaused = true;

        if (this.cb_LoadStarting != null)
            this.cb_LoadStarting();
    }

    public byte Get_Lobby_Scene_Index_For_Game_Mode(pelsara_Data_Online_Game gameMode)
    {
        for (byte c = 0; c < gameModesInfo.Length; c++)
        {
            if (gameModesInfo[c].gameMode.id == gameMode.id)
            {
                return gameModesInfo[c].lobbySceneIndex;
            }
        }

        return 1;
    }

    public byte Get_Random_Game_Mode_Index(byte gameLevelIndex)
    {
        byte i, j, k;

        byte count = 0;

        for (i = 0; i < numMPGameLevels; i++)
        {
            if (gameLevelsMP[i].gameIndex == gameLevelIndex)
            {
                byte[] randomArray = new byte[gameLevelsMP[i].gameModes.Length];

                for (j = 0; j < gameLevelsMP[i].gameModes.Length; j++)
                {
                    if (gameLevelsMP[i].gameModes[j].isActive)
                    {
                        randomArray[count++] = j;
                    }
                }

                j = (byte)Random.Range(0, count);

                j = gameLevelsMP[i].gameModes[randomArray[j]].id;

                for (k = 0; k < allGameModes.Length; k++)
                {
                    if (allGameModes[k].id == j)
                    {
                        return k;
                    }
                }
            }
        }

        return 0;
    }

    public pelsara_Data_Online_Game Get_Game_Mode(byte gameModeIndex)
    {
        return allGameModes[gameModeIndex];
    }

    public byte Get_Game_Mode_Index(pelsara_Data_Online_Game gameModeIndex)
    {
        for (byte i = 0; i < allGameModes.Length; i++)
        {
            if (allGameModes[i].id == gameModeIndex.id)
            {
                return i;
            }
        }

        return 0;
    }

    public void Main_Player_Created(pelsara_MainPlayer_Player newPlayer)
    {
        if (cbMainPlayerCreated != null)
            cbMainPlayerCreated.Invoke(newPlayer);
    }
}
