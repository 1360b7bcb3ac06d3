using System;
using UnityEngine;
using UnityEngine.UI;
using FloatSignedCompress;
using IntSignedCompress;
using QuatCompress;
using HalfFloatCompressor;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using MelriVia;
#if UNITY_2018 || UNITY_2019 || UNITY_2020_1 || UNITY_2020_2 || UNITY_2020_3 || UNITY_2021
using UnityEngine.Experimental.Rendering.Universal;
#else
using UnityEngine.Rendering.Universal;
#endif

// Manages main menu input and behaviors
public class pelsara_Window_Menu_MP : pelsara_Window
{
    // Object References
    // ----------------------------------------
    public static pelsara_Window_Menu_MP instance;

    // GUI references
    public GameObject mpGameScrollList;
    public GameObject startButton;
    public GameObject lastSelectedButton;
    public GameObject buttonUp;
    public GameObject buttonDown;
    public GameObject buttonCrossPlay;
    public Button buttonJoinGame;
    public Button buttonBottom;
    public Button buttonMainMenu;

    // References of MP and Offine Buttons - Prevents Mouse/Controller Conflict.
    public GameObject[] windowButtons;

    // Scripts on GUI objects
    public pelsara_Button bottomButtonScript;
    public pelsara_Button mainMenuButtonScript;
    public pelsara_Button joinButtonScript;
    public InputField inputField;
    public pelsara_Data_Online_Game Default_Game_Mode;
    public Text textCrossPlay;
    public Text textCrossPlayWarning;
    public MelriVia.pelsara_UI_Panel mainUIPanel;

    // Storage objects
    [NonSerialized]
    public string roomSuffix = "";
    public GameObject[] gameListButtons;
    public TextMeshProUGUI[] gameListButtonText;

    // Enumerators
    // ----------------------------------------
    public enum game_create_type {
        joining,
        creatingPublic,
        creatingPrivate,
        joiningRandom
    }

    // Awake is called when script is initialized
    private void Awake()
    {
    }

    // Start is called when scene starts
    private void Start()
    {
    }

    void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {
        pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
    }

    private void Set_Button_Input_Status(bool newStatus)
    {
    }

    private void Set_Cross_Play_Text()
    {
    }

    public void Exit_Game()
    {
    }

    public void Button_Change_Crossplay()
    {
    }

    public void Play_Online(game_create_type joinGame, bool canPlayOnline = false)
    {
    }

    public void Play_Private_Online(game_create_type joinGame, bool canPlayOnline = false)
    {
    }

    public void MP_Create_Game()
    {
    }

    public void MP_Join_Random_Game()
    {
    }

    public void MP_Join_Game()
    {
    }

    public void MP_Create_Private_Game()
    {
    }

    public void Set_Create_Game_Button_Status(bool status)
    {
    }

    public void Set_Join_Game_Button_Status(bool status)
    {
    }

    public void Reset_Selected_Button()
    {
    }

    public void Hide_Window()
    {
    }

    public void Show_Menu()
    {
    }

    private void Close_Window()
    {
    }

    public void Window_Now_On_Top()
    {
    }

    public override void Window_Now_Covered()
    {
    }
}
