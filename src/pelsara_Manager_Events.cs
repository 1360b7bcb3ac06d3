/*
 * Keeps a pool of 25 reusable event objects and flushes it once per frame in LateUpdate. A caller
 * claims the next pooled object through Activate_Multi_Event_From_Queue and fills its parameters,
 * and the manager later calls Handle_Event_Instance on every claimed object. A static flag starts
 * a separate pass over the singular events.
 */
using UnityEngine;
using System.Collections.Generic;
using Photon.Realtime;
using Photon.Pun;

public class pelsara_Manager_Events : MonoBehaviour
{
    public static pelsara_Manager_Events instance;

    [SerializeField] private byte numIntsPerEvent = 2;

    [SerializeField] private byte numFloatsPerEvent = 5;

    private List<pelsara_Data_Event> eventList = new List<pelsara_Data_Event>();
    /// <summary>
    /// Index of the last claimed pool slot, or -1 when none is claimed.
    /// </summary>
    private sbyte currentEvent = -1;
    public static bool needToProcessSingularEvents;

    [Header("Events")]
    public pelsara_Data_Event event_Load_Starting;
    public pelsara_Data_Event event_exitingGameplay;
    public pelsara_Data_Event event_gameOver;
    public pelsara_Data_Event event_GameStartFinished;
    public pelsara_Data_Event event_Game_SP_Level_Finished;

    public pelsara_Data_Event event_DLC_Update;

    public pelsara_Data_Event event_UI_Show_Hide_Panel;

    [Space]
    public pelsara_Data_Event[] singularEvents;
    private byte numEvents;

    void Awake()
    {
        instance = this;

        // The count is read once, so singular events added after Awake are skipped.
        numEvents = (byte)singularEvents.Length;

        // At most 25 claims fit between two flushes.
        for (byte i = 0; i < 25; i++)
        {
            pelsara_Data_Event data = (pelsara_Data_Event)ScriptableObject.CreateInstance("pelsara_Data_Event");
            data.intParams = new int[numIntsPerEvent];
            data.floatParams = new float[numFloatsPerEvent];

            eventList.Add(data);
        }
    }

    void LateUpdate()
    {
        if (needToProcessSingularEvents)
        {
            // The flag is cleared before the loop, so setting it while processing only takes
            // effect next frame.
            needToProcessSingularEvents = false;

            for (ushort i = 0; i < numEvents; i++)
            {
                singularEvents[i].Process_Singular_Event();
            }
        }

        while (currentEvent > -1)
        {
            // Post-decrement handles the newest claim first and leaves the index at -1 after the
            // loop.
            eventList[currentEvent--].Handle_Event_Instance();
        }
    }

    public pelsara_Data_Event Activate_Multi_Event_From_Queue()
    {
        // Pre-increment means the first claim after a flush returns slot 0.
        return eventList[++currentEvent];
    }
}
