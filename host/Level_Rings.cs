// The ring course of the level (time trial runs through it, the rings mode and the tutorial reuse its rings 1 and 2),
// and the time trial and rings modes.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // a climb straight ahead of the runway, a right turn and back alongside it
        private static readonly Vector3[] ringPlaces =
        {
            new Vector3(0f, 8f, 60f), new Vector3(0f, 14f, 120f), new Vector3(0f, 20f, 180f), new Vector3(15f, 22f, 230f),
            new Vector3(55f, 24f, 255f), new Vector3(95f, 24f, 230f), new Vector3(110f, 22f, 180f), new Vector3(110f, 18f, 120f),
            new Vector3(110f, 14f, 60f), new Vector3(110f, 10f, 0f),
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
            course.lastRing.transform.position = ringPlaces[ringPlaces.Length - 1] + Vector3.back * 60f;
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

        private static void Build_Time_Trial(Transform hud)
        {
        }

        private static void Build_Rings_Mode(Transform hud)
        {
        }
    }
}
