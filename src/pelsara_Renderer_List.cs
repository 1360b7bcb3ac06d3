/*
 * On first use, records which renderers start enabled and fills a second snapshot that
 * Save_Current_State overwrites later. Hiding saves first, so Restore_Saved_State brings back what
 * was showing before. Every public method calls Store_Starting_State first, so the snapshots exist
 * even if a method runs before Awake. Destroyed renderers count as hidden and are skipped when
 * setting.
 */
using UnityEngine;

/* Shows and hides a list of renderers set in the inspector, and puts back the visibility they had before */
public class pelsara_Renderer_List : MonoBehaviour
{
    public Renderer[] renderersOnThisObject;

    private bool[] savedStatus;
    private bool[] startingStatus;

    private void Awake()
    {
        Store_Starting_State();
    }

    private void Store_Starting_State()
    {
        // startingStatus also marks the list as set up; the renderer list is fixed from here on,
        // so renderers added later are not tracked.
        if (startingStatus != null) return;

        // nothing listed: use every renderer under this object
        if (renderersOnThisObject == null || renderersOnThisObject.Length == 0) renderersOnThisObject = GetComponentsInChildren<Renderer>(true);

        startingStatus = new bool[renderersOnThisObject.Length];
        savedStatus = new bool[renderersOnThisObject.Length];

        for (int i = 0; i < renderersOnThisObject.Length; i++)
        {
            // Both snapshots start equal, so Restore_Saved_State before any save puts back the
            // starting visibility.
            savedStatus[i] = startingStatus[i] = renderersOnThisObject[i] != null && renderersOnThisObject[i].enabled;
        }
    }

    public bool Is_Any_Render_Visible()
    {
        Store_Starting_State();

        for (int i = 0; i < renderersOnThisObject.Length; i++)
        {
            if (renderersOnThisObject[i] != null && renderersOnThisObject[i].enabled) { return true; }
        }

        return false;
    }

    public void Save_Current_State()
    {
        Store_Starting_State();

        for (int i = 0; i < renderersOnThisObject.Length; i++)
        {
            savedStatus[i] = renderersOnThisObject[i] != null && renderersOnThisObject[i].enabled;
        }
    }

    public void Set_Invisible_And_Save_State()
    {
        Save_Current_State();

        for (int i = 0; i < renderersOnThisObject.Length; i++)
        {
            if (renderersOnThisObject[i] != null) renderersOnThisObject[i].enabled = false;
        }
    }

    public void Restore_Saved_State()
    {
        Store_Starting_State();

        for (int i = 0; i < renderersOnThisObject.Length; i++)
        {
            if (renderersOnThisObject[i] != null) renderersOnThisObject[i].enabled = savedStatus[i];
        }
    }

    // on: each renderer back to how it started; off: all hidden
    public void Toggle_Starting_State(bool isOn)
    {
        Store_Starting_State();

        for (int i = 0; i < renderersOnThisObject.Length; i++)
        {
            // A renderer that started hidden stays hidden even when turned on, because true &&
            // false is false.
            if (renderersOnThisObject[i] != null) renderersOnThisObject[i].enabled = isOn && startingStatus[i];
        }
    }
}
