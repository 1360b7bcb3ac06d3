// The balloon pop mode.
using MelriVia;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        private static readonly string[] balloonColours = { "Red", "Blue", "Yellow" };

        private static void Build_Balloon_Pop(Transform hud)
        {
            // a minute's round; the course score is the first star's (the HUD's balloon requirements)
            pelsara_BallonModeController controller = Obj("Balloon Mode").AddComponent<pelsara_BallonModeController>();
            controller.roundTime = 60f;
            controller.requiredScore = 1000;
            controller.maxRareBalloons = 3;
            controller.introSound = Clip("Balloon Intro", 3f);
            controller.winSound = Clip("Balloon Round Over", 3f);
            controller.ballonPrefab = new GameObject[balloonColours.Length];
            for (int i = 0; i < balloonColours.Length; i++)
                controller.ballonPrefab[i] = Balloon_Prefab(balloonColours[i] + " Balloon", 100);
            controller.rareBalloon = Balloon_Prefab("Gold Balloon", 500);
            controller.ballonModeUI = Balloon_Pop_UI_Prefab();

            // the combo bar (level 0: no combo): each pop within the time of the level reached raises the bonus of the next
            GameObject bonusObject = Obj("Pop Bonus Window", hud);
            pelsara_Window_Pop_Bonus bonus = bonusObject.AddComponent<pelsara_Window_Pop_Bonus>();
            bonus.mainText = LabelUGUI("Pop Bonus", bonusObject.transform, "");
            bonus.backgroundBarImage = Obj("Pop Bonus Bar Background", bonusObject.transform).AddComponent<Image>();
            bonus.mainImage = Obj("Pop Bonus Bar", bonusObject.transform).AddComponent<Image>();
            bonus.startX = 100f;
            bonus.endX = -100f;
            bonus.mainAudio = bonusObject.AddComponent<AudioSource>();
            bonus.events = new pelsara_Window_Pop_Bonus.Pop_Event[5];
            for (int i = 0; i < bonus.events.Length; i++)
                bonus.events[i] = new pelsara_Window_Pop_Bonus.Pop_Event { level = i, bonusPoints = 20 * i, timeToAchieve = i == 0 ? 0f : 5f - 0.5f * i, voToPlay = i == 0 ? null : Clip("Pop Combo " + i, 1f) };
        }

        // A balloon: its model and a trigger round it that the plane flies through.
        private static GameObject Balloon_Prefab(string name, int points)
        {
            GameObject balloon = Model(name, prefabs);
            SphereCollider sphere = balloon.AddComponent<SphereCollider>();
            sphere.radius = 1.5f;
            sphere.isTrigger = true;
            balloon.AddComponent<pelsara_BallonPhysics>().points = points;
            return balloon;
        }

        // The mode's UI, put under the HUD by the controller: timer, score, the notice and the round over screen.
        private static GameObject Balloon_Pop_UI_Prefab()
        {
            GameObject uiObject = Prefab("Balloon Pop UI");
            uiObject.AddComponent<Animation>();
            pelsara_BallonPopUI ui = uiObject.AddComponent<pelsara_BallonPopUI>();
            ui.mainCanvas = uiObject.AddComponent<Canvas>();
            Set(ui, "timer", Label("Balloon Timer", uiObject.transform, "-:-"));
            Set(ui, "score", Label("Balloon Score", uiObject.transform, "0"));
            ui.noticeCanvasGroup = Obj("Notice", uiObject.transform).AddComponent<CanvasGroup>();
            Set(ui, "msg", Label("Notice Text", ui.noticeCanvasGroup.transform, ""));
            ui.noticeCanvasGroup.gameObject.SetActive(false);

            ui.roundOverScreen = Obj("Round Over", uiObject.transform);
            ui.roundOverCanvasGroup = ui.roundOverScreen.AddComponent<CanvasGroup>();
            ui.statsLabel = Label("Round Stats Label", ui.roundOverScreen.transform, "");
            ui.stats = Label("Round Stats", ui.roundOverScreen.transform, "");
            // the close button reaches the UI's copy through its instance (Instantiate keeps the prefab's listeners)
            Button close = Button("Close Round Over", ui.roundOverScreen.transform, () => pelsara_BallonPopUI.instance.Handle_Button_Close());
            ui.buttonCollider = close.gameObject.AddComponent<BoxCollider>();
            ui.buttonCollider.isTrigger = true;
            ui.inputScript = ui.roundOverScreen.AddComponent<pelsara_UI_Panel_Input_VR>();
            ui.imageBack = Obj("Back Icon", ui.roundOverScreen.transform).AddComponent<Image>();
            ui.platformIconsBackDeafult = Asset<pelsara_Data_Icon_UI>("Back Icon");
            ui.roundOverScreen.SetActive(false);
            return uiObject;
        }
    }
}
