/*
 * Tracks which of a scene's hidden items are still to be found, using the global per-map rewards
 * table indexed by the scene's ID. On Start each item takes its availability flag from that table
 * by array position, and the remaining slots up to five are cleared. When an item reports being
 * found, the manager plays a sound at its position, clears its flag, awards points, grants the
 * all-items goal once every map's flags are clear, and requests a settings save.
 */
using UnityEngine;

public class pelsara_HiddenItemManager : MonoBehaviour
{
    public static pelsara_HiddenItemManager instance;

    bool trophyAwarded = true;

    int mapID;

    // Our available hidden objects
    public pelsara_HiddenItem[] hiddenItems;

    // Pick up & found sounds
    public AudioClip foundAudio;
    public AudioSource mainAudio;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        mainAudio = GameManager.instance.hiddenItemSound;

        mapID = pelsara_Scene_Info.instance.sceneInfo.ID;

        int c1 = 0;
        while (c1 < hiddenItems.Length)
        {
            // Item i is tied to flag i of this map's entry, so the order of hiddenItems must match
            // the stored flags.
            hiddenItems[c1].Set_Status(pelsara_GlobalVariables.rewards[mapID].availableToBeFound[c1]);
            c1++;
        }

        // Make sure no values extend past the array
        while (c1 < 5)
        {
            pelsara_GlobalVariables.rewards[mapID].availableToBeFound[c1] = false;
            c1++;
        }

        // Computed once here, so the all-items goal fires only on the find that clears the last
        // flag and not on later finds.
        trophyAwarded = Are_All_Items_Unlocked();

        mapID = pelsara_Scene_Info.instance.sceneInfo.ID;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void FoundHiddenItem(pelsara_HiddenItem g, AudioClip sound = null)
    {
        GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, pelsara_Data_Rewards.earned_Goal_Types.Found5HiddenItems);

        mainAudio.transform.position = g.transform.position;
        mainAudio.volume = pelsara_GlobalVariables.volumeSound;
        mainAudio.PlayOneShot(sound != null ? sound : foundAudio);

        // Matches by reference. If g is not in the array, no flag changes, but the sound, points
        // and save still happen.
        int c1 = 0;
        while (c1 < hiddenItems.Length)
        {
            if (hiddenItems[c1] == g)
            {
                pelsara_GlobalVariables.rewards[mapID].availableToBeFound[c1] = false;
                break;
            }
            c1++;
        }

        pelsara_RCAC_Specific.instance.AwardPoints(600);

        if (!trophyAwarded)
        {
            trophyAwarded = Are_All_Items_Unlocked();

            if (trophyAwarded)
                GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, pelsara_Data_Rewards.earned_Goal_Types.GotAllHiddenItems);
        }

        pelsara_Saved_Settings.instance.Need_To_Save_Settings();

        MelriVia.pelsara_Window_HiddenItem.Hidden_Item_Found();
    }

    bool Are_All_Items_Unlocked()
    {
        int maxitems = 5;
        int c2 = 0;
        // Returns false at the first set flag in any map's first five slots. For example, a single
        // true flag in map 2, slot 3 is enough to keep it false.
        while (c2 < MelriVia.pelsara_RCAC.instance.maps.Length)
        {
            int c3 = 0;
            while(c3 < maxitems)
            {
                if (pelsara_GlobalVariables.rewards[c2].availableToBeFound[c3])
                    return false;
                c3++;
            }
            c2++;
        }
        return true;
    }
}
