// The ring course of the level (time trial runs through it, the rings mode and the tutorial reuse its rings 1 and 2),
// and the time trial and rings modes.
using System.Collections.Generic;
using MelriVia;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // a climb straight ahead of the runway, then two right turns round to the south-east: where the Trainer passes when, the
        // warm-up over, the throttle is held up for 100 frames, the nose put a little down (Vertical 0.15) 160 frames after the throttle
        // was first held, and a right roll (D) held for 60 frames 400 and 700 frames after it
        private static readonly Vector3[] ringPlaces =
        {
            new Vector3(0f, 8.2f, 50.7f), new Vector3(0.1f, 17.7f, 80.2f), new Vector3(11.1f, 24.2f, 108.5f), new Vector3(35.7f, 28f, 131.2f),
            new Vector3(66.1f, 32.4f, 145.4f), new Vector3(101.6f, 32.4f, 142f), new Vector3(134.9f, 34.9f, 128.5f), new Vector3(164.6f, 40.6f, 112f),
            new Vector3(191.7f, 48.1f, 95f), new Vector3(217.3f, 56.5f, 78f),
        };

        private static void Build_Ring_Course()
        {
            GameObject courseObject = Obj("Race Course");
            pelsara_RaceCourse course = courseObject.AddComponent<pelsara_RaceCourse>();
            course.mainGameObject = courseObject;
            course.rings = new GameObject[ringPlaces.Length];
            for (int i = 0; i < ringPlaces.Length; i++)
            {
                Vector3 next = i + 1 < ringPlaces.Length ? ringPlaces[i + 1] : ringPlaces[i] + (ringPlaces[i] - ringPlaces[i - 1]);
                course.rings[i] = Ring("Ring " + (i + 1), courseObject.transform, ringPlaces[i], Quaternion.LookRotation(next - ringPlaces[i]));
            }
            course.ringCount = course.rings.Length;
            course.firstRing = Obj("Course Start", courseObject.transform);
            course.lastRing = Obj("Course End", courseObject.transform);
            course.lastRing.transform.position = 2f * ringPlaces[ringPlaces.Length - 1] - ringPlaces[ringPlaces.Length - 2];
        }

        // A ring the plane flies through: its model, a trigger across its opening, particles and sound.
        private static GameObject Ring(string name, Transform parent, Vector3 position, Quaternion rotation)
        {
            GameObject ringObject = Obj(name, parent);
            ringObject.transform.position = position;
            ringObject.transform.rotation = rotation;
            BoxCollider opening = ringObject.AddComponent<BoxCollider>();
            opening.size = new Vector3(6f, 6f, 1f);
            opening.isTrigger = true;
            pelsara_RingController ring = ringObject.AddComponent<pelsara_RingController>();
            ring.thisScript = ring;
            ring.mainTransform = ringObject.transform;
            ring.mainCollider = opening;
            ring.mainRenderer = ringObject.AddComponent<MeshRenderer>();
            ring.renderTransformToRotate = Obj("Ring Model", ringObject.transform).transform;
            ring.destroyParticles = Obj("Ring Burst", ringObject.transform).AddComponent<ParticleSystem>();
            ring.myParticles = new[] { Obj("Ring Sparkles", ringObject.transform).AddComponent<ParticleSystem>() };
            ring.mainAudio = ringObject.AddComponent<AudioSource>();
            ring.destroySounds = new List<AudioClip> { Clip("Ring 1", 0.5f), Clip("Ring 2", 0.5f) };
            return ringObject;
        }

        // The time trial: the course's rings in order, against the clock.
        private static void Build_Time_Trial(Transform hud)
        {
            GameObject modeObject = Obj("Time Trial");
            pelsara_RaceModeController race = modeObject.AddComponent<pelsara_RaceModeController>();
            race.ringsModeUI = Generic_UI_Prefab();
            race.introSound = Clip("Time Trial Intro", 3f);
            race.winSound = Clip("Time Trial Won", 3f);
        }

        // The rings mode: rings 1 and 2 of the course placed one after another ahead of the plane, until the time runs out.
        private static void Build_Rings_Mode(Transform hud)
        {
            GameObject modeObject = Obj("Rings Mode");
            pelsara_RingsModeController rings = modeObject.AddComponent<pelsara_RingsModeController>();
            rings.ringsModeUI = Generic_UI_Prefab();
            rings.introSound = Clip("Rings Intro", 3f);
            rings.winSound = Clip("Rings Won", 3f);
            // the new ring 40 to 50 m ahead of the plane, turned up to 20 degrees aside; towards the end 30 to 40 m and up to 40 degrees;
            // a ring's height changes by less than its radius, so that over the ground (or the landing zone) it is lifted clear of it
            rings.roundStart = new pelsara_RingsModeController.GameSettings
            {
                minDistanceFromPlayer = 40f, maxDistanceFromPlayer = 50f, minRingRadius = 3f, maxRingRadius = 3f,
                maxAngleOffset = 20f, maxYAngleOffset = 2f, timeToReach = 5f
            };
            rings.roundEnd = new pelsara_RingsModeController.GameSettings
            {
                minDistanceFromPlayer = 30f, maxDistanceFromPlayer = 40f, minRingRadius = 2f, maxRingRadius = 2f,
                maxAngleOffset = 40f, maxYAngleOffset = 2f, timeToReach = 3f
            };
        }

        // The mode's UI, put under the game's UI by the mode: timer and score, a notice, and the round's results with their close button.
        private static GameObject Generic_UI_Prefab()
        {
            Transform existing = prefabs.Find("Generic UI");
            if (existing != null) return existing.gameObject;
            GameObject uiObject = Prefab("Generic UI");
            uiObject.AddComponent<Animation>();
            pelsara_GenericUI ui = uiObject.AddComponent<pelsara_GenericUI>();
            ui.mainCanvas = uiObject.AddComponent<Canvas>();
            ui.timer = Label("Mode Timer", uiObject.transform, "");
            ui.score = Label("Mode Score", uiObject.transform, "");
            ui.noticeCanvasGroup = Obj("Notice", uiObject.transform).AddComponent<CanvasGroup>();
            ui.msg = Label("Notice Text", ui.noticeCanvasGroup.transform, "");
            ui.roundOverScreen = Obj("Round Over", uiObject.transform);
            ui.imageBack = Images("Back Button", ui.roundOverScreen.transform, 1)[0];
            ui.platformIconsBackDeafult = Asset<pelsara_Data_Icon_UI>("Back Icon");
            ui.roundOverCanvasGroup = ui.roundOverScreen.AddComponent<CanvasGroup>();
            ui.statsLabel = Label("Round Stats Labels", ui.roundOverScreen.transform, "");
            ui.stats = Label("Round Stats", ui.roundOverScreen.transform, "");
            ui.inputScript = ui.roundOverScreen.AddComponent<pelsara_UI_Panel_Input_VR>();
            // the button's listener is not copied to the mode's copy of the UI: it reaches the copy through the instance
            Button close = Button("Close Results", ui.roundOverScreen.transform, () => pelsara_GenericUI.instance.Handle_Button_Close());
            BoxCollider buttonCollider = close.gameObject.AddComponent<BoxCollider>();
            buttonCollider.isTrigger = true;
            ui.buttonCollider = buttonCollider;
            ui.roundOverScreen.SetActive(false);
            return uiObject;
        }
    }
}
