/*
 * Controls one course ring: its fade and visibility relative to the player's progress, its spin,
 * its minimap blip and how it reacts to a hit. The race controller calls Update_Ring_Highlights so
 * that only a window of upcoming rings is shown, each fading with its distance from the current
 * ring. OnTriggerEnter passes the hit to the controller for the active mode and plays a destroy
 * sound. The sound's pitch rises through static values shared by all rings, and the ring is marked
 * triggered so it reacts once. Show_Ring, Set_Pitch, Deactivate_Ring and Set_Position reset, tune,
 * retire and place rings.
 */
using System.Collections.Generic;
using UnityEngine;

public class pelsara_RingController : MonoBehaviour
{
    public const float ringWidth = 0.45989f;
    /// <summary>
    /// Equals 1 / ringWidth, so hit offsets can be scaled by multiplying.
    /// </summary>
    public const float invRingWidth = 2.174433f;

    public List<AudioClip> destroySounds = new List<AudioClip>();

    public Transform mainTransform;
    public Transform renderTransformToRotate;

    public ParticleSystem destroyParticles; // the particle that plays when the ring is destroyed
    public ParticleSystem[] myParticles; // the particles that are on the ring at all times

    public byte miniMapBlipIndex = 2;
    /// <summary>
    /// -1 means no minimap blip is registered. It holds the index from Add_Item_To_Map and goes
    /// back to -1 after each removal.
    /// </summary>
    int miniMapIconIndex = -1;

    public pelsara_RingController thisScript;
    public AudioSource mainAudio;
    public MeshRenderer mainRenderer;
    public Collider mainCollider;

    public float soundVolume = 3;
    public float minPitch = 0.65f, maxPitch = 1.35f;

    public bool startsEnabled;
    bool mainParticlesAreActive = true;

    /// <summary>
    /// The static sound index and pitch values are shared by all rings, so each hit raises the
    /// pitch for the next ring hit.
    /// </summary>
    public static int currentSound = 0;
    [System.NonSerialized]
    public int ringIndex = 0;
    [System.NonSerialized]
    public bool triggered = false;

    public static float currentPitch = 0;
    public static float pitchIncrement = 0;

    Material mainMat;
    Color matColor;

    // ROTATION
    public bool rotates = true;
    public Color highlightColor = Color.cyan;
    public Color ringColor = Color.white;

    Vector3 startRotation = Vector3.zero;
    Vector3 ringRotation;
    public float bouceSpeed = 50;
    public float bouceAmplitude = 0.1f;

    void Awake()
    {
        // Reading Renderer.material gives this renderer its own material instance, so alpha
        // changes affect only this ring.
        mainMat = mainRenderer.material;

        startRotation = renderTransformToRotate.localRotation.eulerAngles;
        mainRenderer.enabled = startsEnabled;
        // Cached so that alpha updates keep the original RGB.
        matColor = mainMat.color;

        // mainParticlesAreActive starts true, so this call only stops the particles when the ring
        // starts disabled.
        Set_Main_Particles_Status(startsEnabled);

        // SET THE DEFAULT PARTICLE STATES
        destroyParticles.Stop();
        destroyParticles.Clear();

        // SET HOW THE RING WILL MOVE WHEN SPAWNED
        thisScript.enabled = rotates && startsEnabled;

        if (startsEnabled)
        {
            miniMapIconIndex = pelsara_MiniMap_Manager.instance.Add_Item_To_Map(miniMapBlipIndex, mainTransform);
        }
    }

    void Update()
    {
        // Spins 360 degrees per gameplay second and wraps past 360, so 359 plus 6 becomes 5.
        ringRotation.z = ((ringRotation.z += pelsara_Main_Game.deltaTimeGamePlay * 360) > 360) ? ringRotation.z - 360 : ringRotation.z;
        renderTransformToRotate.transform.localEulerAngles = ringRotation;
    }

    public void Update_Ring_Highlights(int currentRing)
    {
        // Rings with an index up to currentRing plus visibleRingCount are shown; later rings are
        // hidden and lose their blip.
        int visibleAfter = currentRing + pelsara_RaceModeController.instance.visibleRingCount;

        if (ringIndex > visibleAfter) // this ring is not yet visible to the player
        {
            thisScript.enabled = false;

            mainCollider.enabled = false;
            mainRenderer.enabled = false;

            if (miniMapIconIndex > -1)
            {
                pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
                miniMapIconIndex = -1;
            }

            return;
        }
        else
        {
            // Only the current ring spins.
            thisScript.enabled = (rotates && ringIndex == currentRing);
            if (miniMapIconIndex == -1)
            {
                miniMapIconIndex = pelsara_MiniMap_Manager.instance.Add_Item_To_Map(miniMapBlipIndex, mainTransform);
            }
        }

        // Alpha falls linearly with distance ahead. With currentRing 2 and a count of 5, ring 2
        // gets 1, ring 5 gets 0.4, and ring 7 gets 0 yet stays collidable.
        float alpha = Mathf.Clamp01(((float)(visibleAfter - ringIndex)) / pelsara_RaceModeController.instance.visibleRingCount);
        if (miniMapIconIndex > -1)
        {
            pelsara_MiniMap_Manager.instance.Update_Blip_Alpha(miniMapIconIndex, alpha);
        }
        matColor.a = alpha;
        mainMat.color = matColor;

        mainRenderer.enabled = true;
        mainCollider.enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // The collider stays enabled after a hit, so this check stops repeat triggers.
        if (triggered) { return; }

        if (pelsara_GlobalVariables.gameMode == pelsara_GlobalVariables.RCAC_GameMode.gameModeRings)
        {
            pelsara_RingsModeController.RingTriggered(mainTransform, true);
        }
        else if (pelsara_GlobalVariables.gameMode == pelsara_GlobalVariables.RCAC_GameMode.gameModeRace)
        {
            pelsara_RaceModeController.instance.Ring_Hit(mainTransform, ringIndex);
        }
        else
        {
            pelsara_Tutorial.instance.RingHit();
        }


        // The pitch is applied before it is raised, so the first hit after Show_Ring plays at
        // minPitch. Later hits climb by pitchIncrement, capped at maxPitch.
        mainAudio.pitch = currentPitch;
        currentPitch += pitchIncrement;
        currentPitch = (currentPitch <= maxPitch) ? currentPitch : maxPitch;

        mainAudio.PlayOneShot(destroySounds[currentSound], soundVolume * pelsara_GlobalVariables.volumeSound);


        if (miniMapIconIndex > -1)
        {
            pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
            miniMapIconIndex = -1;
        }

        destroyParticles.Play();
        mainRenderer.enabled = false;
        triggered = true;
    }

    public void Set_Main_Particles_Status(bool areActive)
    {
        // The particle systems are touched only when the state changes.
        if (mainParticlesAreActive != areActive)
        {
            mainParticlesAreActive = areActive;

            if (areActive)
            {
                for (byte i = 0; i < myParticles.Length; i++)
                {
                    myParticles[i].Play();
                }
            }
            else
            {
                for (byte i = 0; i < myParticles.Length; i++)
                {
                    myParticles[i].Stop();
                    myParticles[i].Clear();
                }
            }
        }
    }

    public void Show_Ring()
    {
        // This resets the shared static pitch for every ring, not just this one.
        currentPitch = minPitch;
        triggered = false;
        mainRenderer.enabled = true;
        ringRotation = startRotation;
        Set_Main_Particles_Status(false);
        mainCollider.enabled = true;

        if (miniMapIconIndex == -1)
        {
            miniMapIconIndex = pelsara_MiniMap_Manager.instance.Add_Item_To_Map(miniMapBlipIndex, mainTransform);
        }
    }

    public void Set_Pitch(float invCount)
    {
        // Spreads the pitch range over the hits: invCount 0.1 gives steps of 0.07 from 0.65,
        // reaching 1.35 after ten steps. One random sound is also picked for all rings.
        pitchIncrement = (maxPitch - minPitch) * invCount;
        currentSound = Random.Range(0, destroySounds.Count);
    }

    public void Deactivate_Ring()
    {
        // Marking the ring triggered makes later trigger events and the race controller's skip
        // check pass over it.
        triggered = true;
        mainRenderer.enabled = false;
        Set_Main_Particles_Status(false);
        mainCollider.enabled = false;
        thisScript.enabled = false;

        if (miniMapIconIndex > -1)
        {
            pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
            miniMapIconIndex = -1;
        }
    }

    public void Set_Position(Vector3 pos, Quaternion rot)
    {
        mainTransform.position = pos;
		mainTransform.rotation = rot;
        // Restarts the spin from the authored rotation at the new spot.
        ringRotation = startRotation;
    }

    public void Set_Ring_To_Rotate()
    {
        thisScript.enabled = rotates;
    }
}
