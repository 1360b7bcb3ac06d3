using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The editor's ring course tool (nothing in the game calls it): a course from a start ring to an end ring 300 m ahead.
    public class CourseGeneratorTests
    {
        [Fact]
        public void Built_course_keeps_its_rings_in_the_bounds_above_the_ground_without_hairpins()
        {
            Engine.Reset();
            // A fixed seed makes the generated course the same on every run, so a failure repeats.
            Random.InitState(1);
            // the project's "Terrain" layer, which the course's ground check looks for
            if (LayerMask.NameToLayer("Terrain") < 0) LayerMask.layerNames.Add("Terrain");
            GameObject ground = new GameObject("Ground");
            ground.tag = pelsara_Strings.terrainTag;
            ground.layer = LayerMask.NameToLayer("Terrain");
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            ground.AddComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);

            GameObject ringPrefab = new GameObject("Ring");
            // The prefab, and so every copy made from it, stays inactive, so their components'
            // Awake does not run as they are made.
            ringPrefab.SetActive(false);
            ringPrefab.AddComponent<pelsara_RingController>();

            // fields set before Awake, as the scene holds them; the first and last rings are the ends of the rings array
            GameObject tool = new GameObject("Course Generator");
            // While the tool is inactive, AddComponent holds back Awake until SetActive(true)
            // below.
            tool.SetActive(false);
            CourseGenerator generator = tool.AddComponent<CourseGenerator>();
            generator.ringPrefab = ringPrefab;
            generator.mainGameObject = tool;
            generator.rings = new GameObject[24];
            for (int i = 0; i < generator.rings.Length; i++) generator.rings[i] = Object.Instantiate(ringPrefab);
            generator.ringCount = generator.rings.Length;
            generator.keyRingCount = 2;
            generator.minDotBetweenConsecutiveRings = 0.3f;
            generator.firstRing = generator.rings[0];
            generator.firstRing.transform.position = new Vector3(0f, 5f, 0f);
            generator.firstRingHandlePos = new Vector3(0f, 0f, 30f);
            generator.lastRing = generator.rings[generator.rings.Length - 1];
            generator.lastRing.transform.position = new Vector3(0f, 5f, 300f);
            generator.lastRingHandlePos = new Vector3(0f, 0f, -30f);
            // the reach of the key points (maxCoursePointDistance aside, maxCoursePointHeight up)
            generator.generationBounds = tool.AddComponent<BoxCollider>();
            generator.generationBounds.isTrigger = true;
            generator.generationBounds.center = new Vector3(0f, 30f, 150f);
            generator.generationBounds.size = new Vector3(200f, 60f, 400f);
            tool.SetActive(true);

            Assert.True(generator.BuildCourse());
            // The collider's center is local, so the tool's position is added. With the tool at
            // the origin the box runs from (-100, 0, -50) to (100, 60, 350), which holds both end
            // rings.
            Bounds bounds = new Bounds(tool.transform.position + generator.generationBounds.center, generator.generationBounds.size);
            int placed = 0;
            for (int i = 0; i < generator.rings.Length; i++)
            {
                Transform ring = generator.rings[i].transform;
                // Only the rings the generator places go under the tool. The first and last must
                // not, so 24 rings give 22 placed.
                if (ring.parent == tool.transform) placed++;
                Assert.True(bounds.Contains(ring.position), "ring " + i + " at " + ring.position);
                // The ground's top is at y 0 (a box 1 m high centred at -0.5), so this asks for 2
                // m of clearance.
                Assert.True(ring.position.y > 2f, "ring " + i + " at " + ring.position);
                // A dot of 0.3 between forwards allows a turn of up to about 72.5 degrees from one
                // ring to the next.
                if (i > 0) Assert.True(Vector3.Dot(generator.rings[i - 1].transform.forward, ring.forward) >= generator.minDotBetweenConsecutiveRings, "turn into ring " + i);
            }
            Assert.Equal(generator.rings.Length - 2, placed);
        }
    }
}
