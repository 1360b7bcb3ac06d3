// The hardware platforms the game runs on, and the devices the host attaches: the platform list and the platform the host was started
// with, the stand-in headset with its two controllers and the game's XR controls, and the VR objects of the boot scene and the levels.
using System;
using MelriVia;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XR;
using UnityEngine.UI;
using platformType = pelsara_Data_Hardware_Platform.platformType;

namespace Host
{
    public static partial class Scenes
    {
        // The start-up settings, read by the host before it loads the boot scene: RCAC_PLATFORM (the index into the platform list, which
        // is the platform type's number; Windows when not set) and RCAC_XR=1 (the headset and its controllers are attached).
        public static int platformIndex = (int)platformType.Windows;
        public static bool xrHeadset;

        private static void Setup_Platforms(pelsara_Manager_Hardware_Platforms platforms)
        {
            platforms.platforms = Array.ConvertAll((platformType[])Enum.GetValues(typeof(platformType)), Platform);
            platforms.currentPlatformIndex = platformIndex;

            if (xrHeadset) XRHeadset.Attach(); else XRHeadset.Detach();
            InputSystem.actions = XR_Controls();
            // the Oculus runtime's input focus and headset presence
            platforms.gameObject.AddComponent<pelsara_Quest>();
        }

        // The pad mapper of the platform: on PS5 the DualSense pads (pelsara_PS5, read by pelsara_Controller_PS5), elsewhere the PC's.
        private static pelsara_Controller Platform_Controller(GameObject game)
        {
            if (platformIndex != (int)platformType.Playstation5) return game.AddComponent<pelsara_Controller>();
            Obj("PS5").AddComponent<pelsara_PS5>();
            return game.AddComponent<pelsara_Controller_PS5>();
        }

        private static pelsara_Data_Hardware_Platform Platform(platformType type)
        {
            pelsara_Data_Hardware_Platform platform = Asset<pelsara_Data_Hardware_Platform>(type.ToString());
            platform.platform = type;
            platform.platformIconScoreboard = Sprite();
            platform.platformIconInGamePlayer = Sprite();
            return platform;
        }

        // The game's XR input actions, each named as the VR manager's action reference that reads it.
        private static InputActionAsset XR_Controls()
        {
            InputActionAsset asset = Asset<InputActionAsset>("XR Controls");
            InputActionMap map = asset.AddActionMap("XR");
            foreach (string hand in new[] { "right", "left" })
            {
                string device = hand == "right" ? "<XRController>{RightHand}/" : "<XRController>{LeftHand}/";
                map.AddAction(hand + "HandPrimaryButton", InputActionType.Button, device + "primaryButton");
                map.AddAction(hand + "HandSecondaryButton", InputActionType.Button, device + "secondaryButton");
                map.AddAction(hand + "HandAnalogStick", InputActionType.Button, device + "primary2DAxisClick");
                map.AddAction(hand + "HandMenuButton", InputActionType.Button, device + "menuButton");
                map.AddAction(hand + "HandTriggerButton", InputActionType.Button, device + "triggerButton");
                map.AddAction(hand + "HandGripButton", InputActionType.Button, device + "gripButton");
                map.AddAction(hand + "HandTriggerVal", InputActionType.Value, device + "trigger");
                map.AddAction(hand + "HandGripVal", InputActionType.Value, device + "grip");
                map.AddAction(hand + "HandStickVal", InputActionType.Value, device + "primary2DAxis");
            }
            map.AddAction("hmdUserPresence", InputActionType.Button, "<XRHMD>/userPresence");
            return asset;
        }

        // The boot scene's VR objects: the menus stand in front of the view, each button a row lower than the one before (0.1 m) with a
        // collider on the UI layer for the laser pointer; the right controller's laser pointer under the view; the comfort blinders.
        private static void Build_VR(pelsara_UI ui)
        {
            Transform canvas = ui.windowMainMenu.transform.parent;
            ui.UI_Windows = new[] { canvas.gameObject };
            foreach (Button button in canvas.GetComponentsInChildren<Button>(true))
            {
                Transform panel = button.transform.parent;
                int row = 0;
                for (int i = 0; i < panel.childCount && panel.GetChild(i) != button.transform; i++)
                    if (panel.GetChild(i).GetComponent<Button>() != null) row++;
                button.transform.localPosition = new Vector3(0f, -0.1f * row, 0f);
                button.gameObject.layer = LayerMask.NameToLayer("UI");
                BoxCollider box = button.gameObject.AddComponent<BoxCollider>();
                box.size = new Vector3(0.4f, 0.08f, 0.02f);
                box.isTrigger = true;
            }
            // a window that lays out its buttons puts the shown ones in rows
            foreach (pelsara_Button_Layout layout in canvas.GetComponentsInChildren<pelsara_Button_Layout>(true))
                foreach (pelsara_Data_Button_Layout config in layout.buttonLayouts)
                {
                    int row = 0;
                    foreach (pelsara_Data_Button_Layout.button_data button in config.buttonConfig)
                        if (button.isVisible) button.position = new Vector3(0f, -0.1f * row++, 0f);
                }
            Laser_Pointer(ui.defaultCameraTransform);

            pelsara_VR_Blinders_Manager blinders = Obj("VR Blinders", canvas).AddComponent<pelsara_VR_Blinders_Manager>();
            blinders.blindersPanel = Obj("Blinders Panel", blinders.transform);
            blinders.rec1 = (RectTransform)Obj("Blinders Ring", blinders.blindersPanel.transform).transform;
        }

        // A level's VR objects: under the pilot's view, the right controller's laser pointer for the menus, which the view's VR camera
        // changer switches on in VR.
        private static void Build_VR_Level(pelsara_MainPlayer mainPlayer)
        {
            pelsara_VR_Camera_Changer changer = Obj("VR View", mainPlayer.mainCameraRoot.transform).AddComponent<pelsara_VR_Camera_Changer>();
            changer.mainCamera = mainPlayer.mainCamera;
            changer.scriptsNonVr = new MonoBehaviour[0];
            pelsara_VR_Laser_Pointer pointer = Laser_Pointer(changer.transform);
            pointer.enabled = false;
            changer.scriptsVr = new MonoBehaviour[] { pointer };
        }

        // The right controller, turned by its tracked rotation, with the laser pointer that selects the button it points at.
        private static pelsara_VR_Laser_Pointer Laser_Pointer(Transform view)
        {
            GameObject hand = Obj("VR Controller Right", view);
            hand.AddComponent<TrackedPoseDriver>().rotationAction = new InputAction("Right Hand Rotation", InputActionType.Value, "<XRController>{RightHand}/deviceRotation");
            pelsara_VR_Laser_Pointer pointer = hand.AddComponent<pelsara_VR_Laser_Pointer>();
            pointer.thisScript = pointer;
            pointer.laser = hand.AddComponent<LineRenderer>();
            pointer.mainTransform = hand.transform;
            pointer.isWeapon = false;
            pointer.layer_UI = 1 << LayerMask.NameToLayer("UI");
            pointer.Set_Selected_Object = new UnityEvent();
            pointer.Set_Selected_Object.AddListener(() => pelsara_UI.instance.Set_Selected_Button_From_VR_Laser_Pointer());
            return pointer;
        }
    }
}
