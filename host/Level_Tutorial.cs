// The tutorial.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // the steps as the tutorial's switch takes them (0 camera ... 7 landing), then the closing words that play until it quits:
        // text, the button the "Use ..." line names (-1: none), keys to press (the camera step), an action to do, the voice-over's length
        private static readonly (string text, int button, int keys, bool action, float voice)[] tutorialSteps =
        {
            ("Switch to the plane's camera. ", 0, 1, false, 3f),
            ("Push the throttle up and roll down the runway. ", 1, 0, true, 3f),
            ("Pull up and climb above 10 metres. ", 2, 0, true, 3f),
            ("Use the rudder to fly through both rings. ", 3, 0, true, 3f),
            ("Tilt the wings to fly through both rings. ", 4, 0, true, 3f),
            ("Well done. Now listen: flaps let you fly slowly for landing. ", -1, 0, true, 5f),
            ("Lower the flaps all the way. ", 5, 0, true, 3f),
            ("Cut the throttle and land the plane. ", 6, 0, true, 3f),
            ("Tutorial complete! ", -1, 0, true, 3f),
        };

        private static void Build_Tutorial(Transform hud)
        {
            pelsara_Tutorial tutorial = Obj("Tutorial").AddComponent<pelsara_Tutorial>();
            for (int i = 0; i < tutorialSteps.Length; i++)
            {
                var step = tutorialSteps[i];
                tutorial.instructions.Add(new pelsara_Tutorial.Instructions
                {
                    instructionText = step.text,
                    keyBindsRequired = new List<bool>(new bool[step.keys]),
                    isActionRequired = step.action,
                    buttonID = step.button,
                    voiceOver = Clip("Tutorial Voice " + i, step.voice),
                });
            }

            // the mode's UI, put under the game's UI when the tutorial starts: score, the instruction with the button to use, notices
            GameObject uiObject = Prefab("Tutorial Mode UI");
            pelsara_TutorialModeUI ui = uiObject.AddComponent<pelsara_TutorialModeUI>();
            ui.score = Label("Score", uiObject.transform, "0");
            ui.instructionCanvas = Obj("Instruction Canvas", uiObject.transform);
            ui.instructionText = Label("Instruction", ui.instructionCanvas.transform, "");
            ui.use = Label("Use", ui.instructionCanvas.transform, "");
            ui.buttonReq = Images("Button Required", ui.instructionCanvas.transform, 1)[0];
            GameObject notice = Obj("Notice", uiObject.transform);
            ui.noticeCanvasGroup = notice.AddComponent<CanvasGroup>();
            ui.msg = Label("Notice Message", notice.transform, "");
            tutorial.tutorialModeUI = uiObject;

            // walls round the tutorial's sky, 1 km wide and 1.3 km long from just behind the runway: flying into one puts the plane back
            GameObject barrier = Prefab("Tutorial Barrier");
            Vector3[] wallPlaces = { new Vector3(-500f, 150f, 350f), new Vector3(500f, 150f, 350f), new Vector3(0f, 150f, -300f), new Vector3(0f, 150f, 1000f) };
            for (int i = 0; i < wallPlaces.Length; i++)
            {
                GameObject wall = Obj("Barrier Wall " + (i + 1), barrier.transform);
                wall.transform.position = wallPlaces[i];
                BoxCollider box = wall.AddComponent<BoxCollider>();
                box.size = i < 2 ? new Vector3(4f, 300f, 1300f) : new Vector3(1000f, 300f, 4f);
                box.isTrigger = true;
                wall.AddComponent<pelsara_TutorialBarrier>();
            }
            tutorial.resetBarrierPrefab = barrier;
        }
    }
}
