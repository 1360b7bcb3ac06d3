// The bomb drop mode: the controller with its pools (bombs, targets, the explosion and the points text), the targets that shatter,
// and the mode's UI, which the controller puts under the game's UI.
using MelriVia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        private static void Build_Bomb_Drop(Transform hud)
        {
            GameObject modeObject = Obj("Bomb Drop Mode");
            pelsara_BombDropModeController mode = modeObject.AddComponent<pelsara_BombDropModeController>();
            mode.mainTransform = modeObject.transform;
            mode.roundTime = 90f;
            mode.requiredScore = 500;
            mode.maxTargets = 10;
            // the higher the drop, the more a hit scores
            mode.hitMultipliers = new[]
            {
                new BombHitMultiplier { height = 0f, multiplier = 1 }, new BombHitMultiplier { height = 10f, multiplier = 2 },
                new BombHitMultiplier { height = 25f, multiplier = 3 },
            };
            mode.introSound = Clip("Bomb Drop Intro", 3f);
            mode.winSound = Clip("Bomb Drop Round Over", 3f);
            mode.bombPrefab = Drop_Bomb_Prefab();
            mode.targetPrefabs = new[] { Bomb_Target_Prefab() };

            // the explosion, moved to where a bomb goes off
            GameObject explosion = Prefab("Bomb Explosion");
            pelsara_BombParticles particles = explosion.AddComponent<pelsara_BombParticles>();
            particles.mainTransform = explosion.transform;
            particles.mainAudio = explosion.AddComponent<AudioSource>();
            particles.clips = new[] { Clip("Bomb Explosion 1", 1.5f), Clip("Bomb Explosion 2", 1.5f) };
            particles.particles = new[] { explosion.AddComponent<ParticleSystem>(), Obj("Smoke", explosion.transform).AddComponent<ParticleSystem>() };
            mode.particleEffectPrefab = explosion;

            // the points of a hit, floating up over the target; one text, shown again for each hit, so it never times out
            GameObject pointsText = Prefab("Bomb Points Text");
            pelsara_InGameText inGameText = pointsText.AddComponent<pelsara_InGameText>();
            inGameText.mainObject = pointsText.AddComponent<TextMeshPro>();
            inGameText.duration = 0f;
            mode.inGameText = pointsText;

            mode.bombDropModeUI = Bomb_Drop_UI();
        }

        // The bomb that hangs under the plane: a small sphere that falls once dropped, whistling.
        private static GameObject Drop_Bomb_Prefab()
        {
            GameObject bombObject = Model("Drop Bomb", prefabs);
            bombObject.layer = 2; // Ignore Raycast: hanging under the plane, it is not the ground the plane's altimeter looks for
            // the script brings its Rigidbody and AudioSource
            pelsara_BombPhysics bomb = bombObject.AddComponent<pelsara_BombPhysics>();
            bomb.mainRigidBody = bombObject.GetComponent<Rigidbody>();
            bomb.mainCollider = bombObject.AddComponent<SphereCollider>();
            bomb.mainCollider.radius = 0.15f;
            bomb.mainRender = bombObject.GetComponent<MeshRenderer>();
            bomb.mainAudio = bombObject.GetComponent<AudioSource>();
            bomb.mainAudio.clip = Clip("Bomb Whistle", 3f);
            bomb.mainTransform = bombObject.transform;
            bomb.mainGameObject = bombObject;
            bomb.thisScript = bomb;
            bomb.explosionForce = 4f;
            return bombObject;
        }

        // A round target 6 m across (the script's radius of 0.6 scaled by 5), with its shattered copy hidden inside.
        private static GameObject Bomb_Target_Prefab()
        {
            GameObject targetObject = Prefab("Bomb Target");
            targetObject.transform.localScale = Vector3.one * 5f;
            pelsara_BombDropTarget target = targetObject.AddComponent<pelsara_BombDropTarget>();
            target.mainTransform = targetObject.transform;
            target.miniMapBlipIndex = 3;
            // a board 0.4 m thick round where the spawner puts the target, 0.4 m over the ground: a falling bomb meets it before the ground
            BoxCollider board = targetObject.AddComponent<BoxCollider>();
            board.size = new Vector3(1.2f, 0.08f, 1.2f);
            target.mainCollider = board;
            target.mainAudioSource = targetObject.AddComponent<AudioSource>();
            target.mainAudioSource.clip = Clip("Target Shatters", 1f);
            target.renderers = new Renderer[] { Model("Target Board", targetObject.transform).GetComponent<MeshRenderer>(), Model("Bullseye", targetObject.transform).GetComponent<MeshRenderer>() };
            target.objectsToFade = new[] { (MeshRenderer)target.renderers[0], (MeshRenderer)target.renderers[1] };

            // four quarters that fly apart
            GameObject shatteredObject = Obj("Shattered Target", targetObject.transform);
            pelsara_BombDropShatteredTarget shattered = shatteredObject.AddComponent<pelsara_BombDropShatteredTarget>();
            shattered.thisScript = shattered;
            shattered.rigidBodies = new Rigidbody[4];
            shattered.transforms = new Transform[4];
            shattered.renderers = new Renderer[4];
            shattered.colliders = new Collider[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject piece = Model("Piece " + (i + 1), shatteredObject.transform);
                piece.transform.localPosition = new Vector3(i % 2 == 0 ? -0.3f : 0.3f, 0f, i < 2 ? -0.3f : 0.3f);
                shattered.transforms[i] = piece.transform;
                shattered.renderers[i] = piece.GetComponent<MeshRenderer>();
                shattered.rigidBodies[i] = piece.AddComponent<Rigidbody>();
                BoxCollider pieceBox = piece.AddComponent<BoxCollider>();
                pieceBox.size = new Vector3(0.6f, 0.02f, 0.6f);
                shattered.colliders[i] = pieceBox;
            }
            target.shatterScript = shattered;
            target.shatteredTargetPrefab = shatteredObject;
            return targetObject;
        }

        // The mode's UI: timer, score, the notice that pops up and the round-over window with its close button.
        private static GameObject Bomb_Drop_UI()
        {
            GameObject uiObject = Prefab("Bomb Drop UI");
            pelsara_BombDropUI ui = uiObject.AddComponent<pelsara_BombDropUI>();
            ui.mainCanvas = uiObject.AddComponent<Canvas>();
            uiObject.AddComponent<Animation>();
            ui.timer = Label("Bomb Timer", uiObject.transform, "");
            ui.score = Label("Bomb Score", uiObject.transform, "");

            GameObject notice = Obj("Bomb Notice", uiObject.transform);
            ui.noticeCanvasGroup = notice.AddComponent<CanvasGroup>();
            ui.msg = Label("Bomb Message", notice.transform, "");

            ui.roundOverScreen = Obj("Bomb Round Over", uiObject.transform);
            ui.roundOverScreen.SetActive(false);
            ui.roundOverCanvasGroup = ui.roundOverScreen.AddComponent<CanvasGroup>();
            ui.inputScript = ui.roundOverScreen.AddComponent<pelsara_UI_Panel_Input_VR>();
            ui.statsLabel = Label("Bomb Stats Label", ui.roundOverScreen.transform, "");
            ui.stats = Label("Bomb Stats", ui.roundOverScreen.transform, "");
            Button close = Button("Close Bomb Results", ui.roundOverScreen.transform, () => pelsara_BombDropUI.instance.Handle_Button_Close());
            // the VR pointer's target, a trigger on the UI layer
            BoxCollider closeCollider = close.gameObject.AddComponent<BoxCollider>();
            closeCollider.isTrigger = true;
            close.gameObject.layer = 5;
            ui.buttonCollider = closeCollider;
            ui.imageBack = Images("Back Button", ui.roundOverScreen.transform, 1)[0];
            ui.platformIconsBackDeafult = Asset<pelsara_Data_Icon_UI>("Back Icon");
            ui.platformIconsBack = new pelsara_Data_Icon_UI[0];
            return uiObject;
        }
    }
}
