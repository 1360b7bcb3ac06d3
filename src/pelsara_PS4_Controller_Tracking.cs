/*
 * Tracks which of four PS4 controller kinds (DS4, Aim, primary Move, secondary Move) count as
 * connected, and picks which of their attachment transforms serve as the primary and secondary gun
 * transforms. Awake creates any missing controller entries, clears their flags and seeds both gun
 * transforms. Update then waits for initDone and runs Register_Controllers once a slot is known.
 * On later frames it refreshes connection states, reports them through updateCallabck, copies them
 * into wasConnected, and re-ranks the tracked controllers when a device change is flagged. The
 * slot comes from Set_Callback, Set_Slot or the global controlling player index.
 */
using System.Collections;
using UnityEngine;

public class pelsara_PS4_Controller_Tracking : MonoBehaviour
{
    public delegate void Update_Controller_Info(byte state, byte PrimaryTransformType, byte SecondaryTransformType);
    public Update_Controller_Info updateCallabck;

    public delegate void Controller_Reset_Occured();
    public Controller_Reset_Occured resetNotificationCallback;

    
    /// <summary>
    /// Static handle to the component; each Awake overwrites it, so with several instances the last
    /// one awakened wins.
    /// </summary>
    public static pelsara_PS4_Controller_Tracking instance;

    /// <summary>
    /// These values reach the callback cast to byte: None 0, Aim 1, MoveP 2, MoveS 3, DS4 4.
    /// </summary>
    public enum Controller_Instance
    {
        None,
        Aim,
        MoveP,
        MoveS,
        DS4
    }

    [System.Serializable]
    public class PS4_Controller
    {
        public Transform deviceTransform;
        public Transform attachmentTransform; // Bone that the controller attaches to

        /// <summary>
        /// isConnected holds this check's value and wasConnected the value
        /// Finalize_Connection_States copied at the end of the previous check.
        /// </summary>
        [System.NonSerialized]
        public bool isConnected, wasConnected, isBeingTracked;

        [System.NonSerialized]
        public bool registrationInProgress;

        [System.NonSerialized]
        public byte slot;

        [System.NonSerialized]
        public int handle;   

        /// <summary>
        /// Clears only the state flags; transforms, slot and handle are left as they are.
        /// </summary>
        public void Init()
        {
            isConnected = wasConnected = isBeingTracked = registrationInProgress = false;
        }
    }

    public PS4_Controller DS4;
    public PS4_Controller Aim;
    public PS4_Controller MoveP;
    public PS4_Controller MoveS;
    /// <summary>
    /// Transforms the gun follows; seeded in Awake and replaced in Update when a device change
    /// re-ranks the tracked controllers.
    /// </summary>
    [System.NonSerialized]
    public Transform gunTransformPrimary;
    [System.NonSerialized]
    public Transform gunTransformSecondary;

    [System.NonSerialized]
    public byte lastNumberOfTrackedDevices;

    /// <summary>
    /// Starts true so the first initialized Update calls Register_Controllers instead of the
    /// per-frame path; Unregister_Controllers sets it back to true.
    /// </summary>
    private bool needToRegisterDevices = true;

    private bool initDone;
    private bool deviceChangeOccured;
    private byte controllerStates;
    private Controller_Instance primaryType;
    private Controller_Instance secondaryType;
    /// <summary>
    /// -1 means no slot chosen yet; Register_Controllers and Get_Default_Slot then fall back to the
    /// global controlling player index.
    /// </summary>
    private sbyte slot = -1;

    private void Awake()
    {
        instance = this;

        // Entries not assigned in the Inspector are created here so later code can read their
        // fields.
        if (DS4 == null)
            DS4 = new PS4_Controller();

        if (Aim == null)
            Aim = new PS4_Controller();

        if (MoveP == null)
            MoveP = new PS4_Controller();

        if (MoveS == null)
            MoveS = new PS4_Controller();

        DS4.Init();
        Aim.Init(); 
        MoveP.Init();
        MoveS.Init();
        
        // The first non-null attachment, checked in the order DS4, Aim, MoveP, MoveS, sets both
        // gun transforms; this order differs from the Aim-first ranking Update uses.
        if(DS4.attachmentTransform != null)
        {
            gunTransformPrimary = gunTransformSecondary = DS4.attachmentTransform;
            return;
        }

        if (Aim.attachmentTransform != null)
        {
            gunTransformPrimary = gunTransformSecondary = Aim.attachmentTransform;
            return;
        }

        if (MoveP.attachmentTransform != null)
        {
            gunTransformPrimary = gunTransformSecondary = MoveP.attachmentTransform;
            return;
        }

        if (MoveS.attachmentTransform != null)
        {
            gunTransformPrimary = gunTransformSecondary = MoveS.attachmentTransform;
            return;
        }

        gunTransformPrimary = gunTransformSecondary = transform; /*set attachement to the PS4 tracking as a default*/
    }

    private IEnumerator Start()
    {
        pelsara_UI.instance.Set_Controller_Tracking_Script(this);

        yield break;
    }

    private void Update()
    {
        // Nothing runs until initDone is set; registration then takes a frame by itself, because
        // the early return skips the state update for that frame.
        if (!initDone)
            return;

        if (needToRegisterDevices)
        {
            Register_Controllers();
            return;
        }

        Set_Connection_States();

        // Types arrive as bytes, so Aim primary with MoveP secondary is reported as 1 and 2.
        if(updateCallabck != null)
            updateCallabck(controllerStates, (byte)primaryType, (byte)secondaryType);

        // Runs after the callback so that wasConnected still holds the previous check's values
        // until this point.
        Finalize_Connection_States();// end set

        if (deviceChangeOccured)
        {
            deviceChangeOccured = false;
             
            // Both types are cleared first; if no controller qualifies they stay None while the
            // gun transforms keep their earlier values.
            primaryType = secondaryType = Controller_Instance.None;
            // Primary priority is Aim, then MoveP, then MoveS, then DS4; a controller qualifies
            // only if it is tracked and has an attachment.
            if (Aim.isBeingTracked && Aim.attachmentTransform != null)
            { 
                primaryType = Controller_Instance.Aim;
                gunTransformPrimary = Aim.attachmentTransform;
            }
            else if (MoveP.isBeingTracked && MoveP.attachmentTransform != null)
            {
                primaryType = Controller_Instance.MoveP;
                gunTransformPrimary = MoveP.attachmentTransform;
            }
            else if (MoveS.isBeingTracked && MoveS.attachmentTransform != null)
            {
                primaryType = Controller_Instance.MoveS;
                gunTransformPrimary = MoveS.attachmentTransform;
            }
            else if (DS4.isBeingTracked && DS4.attachmentTransform != null)
            {
                primaryType = Controller_Instance.DS4;
                gunTransformPrimary = DS4.attachmentTransform;
            }

            // Secondary is the next qualifying controller below the primary in the same order,
            // e.g. primary MoveP with DS4 tracked gives secondary DS4; a DS4 or None primary
            // leaves secondary None.
            switch (primaryType)
            {
                case Controller_Instance.Aim:
                    if (MoveP.isBeingTracked && MoveP.attachmentTransform != null)
                    {
                        secondaryType = Controller_Instance.MoveP;
                        gunTransformSecondary = MoveP.attachmentTransform;
                    }
                    else if (MoveS.isBeingTracked && MoveS.attachmentTransform != null)
                    {
                        secondaryType = Controller_Instance.MoveS;
                        gunTransformSecondary = MoveS.attachmentTransform;
                    }
                    else if (DS4.isBeingTracked && DS4.attachmentTransform != null)
                    {
                        secondaryType = Controller_Instance.DS4;
                        gunTransformSecondary = DS4.attachmentTransform;
                    }
                    break;

                case Controller_Instance.MoveP:
                    if (MoveS.isBeingTracked && MoveS.attachmentTransform != null)
                    {
                        secondaryType = Controller_Instance.MoveS;
                        gunTransformSecondary = MoveS.attachmentTransform;
                    }
                    else if (DS4.isBeingTracked && DS4.attachmentTransform != null)
                    {
                        secondaryType = Controller_Instance.DS4;
                        gunTransformSecondary = DS4.attachmentTransform;
                    }
                    break;

                case Controller_Instance.MoveS:
                    if (DS4.isBeingTracked && DS4.attachmentTransform != null)
                    {
                        secondaryType = Controller_Instance.DS4;
                        gunTransformSecondary = DS4.attachmentTransform;
                    }
                    break;
            }
        }
    }
    
    /// <summary>
    /// Only DS4 is reported as connected; the other three are set false on every call.
    /// </summary>
    private void Set_Connection_States()
    {
        DS4.isConnected = true;
        Aim.isConnected = false;
        MoveP.isConnected = false;
        MoveS.isConnected = false;
    }

    private void Finalize_Connection_States()
    {
        DS4.wasConnected = DS4.isConnected;
        Aim.wasConnected = Aim.isConnected;
        MoveP.wasConnected = MoveP.isConnected;
        MoveS.wasConnected = MoveS.isConnected;
    }

    #region Controller Control
    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Register all controllers connected for the specified slot index
    /// </summary>
    private void Register_Controllers()
    {
        int connected = 0;

        // A negative slot falls back to the global player index; if that is also negative, the
        // method returns with needToRegisterDevices still true, so it retries next frame.
        if (slot < 0)
            slot = pelsara_GlobalVariables.controllingPlayerIndex;

        if (slot < 0)
            return;

        // Cleared before registering so the registration runs once per request.
        needToRegisterDevices = false;

        Set_Connection_States();

        // At most two devices are counted: Aim and MoveP register whenever connected, MoveS only
        // if fewer than two are counted, and DS4 only without Aim and below two. For example, Aim
        // plus MoveP gives 2 and skips both MoveS and DS4; DS4 itself does not add to the count.
        if (Aim.isConnected)
        {
            connected++;

            StartCoroutine(Register_Aim());
        }

        if (MoveP.isConnected)
        {
            connected++;

            StartCoroutine(Register_Move_Primary());
        }

        if (MoveS.isConnected && connected < 2)
        {
            connected++;

            StartCoroutine(Register_Move_Secondary());
        }

        if (DS4.isConnected && !Aim.isConnected && connected < 2)
        {
            StartCoroutine(Register_DS4());
        }

        Finalize_Connection_States();
    }

    /// <summary>
    /// Force this script to register the controllers again
    /// </summary>
    private void Unregister_Controllers()
    {
        needToRegisterDevices = true;
    }

    /// <summary>
    /// Each registration coroutine sets and clears its flag before its first yield, so the flag
    /// already reads false when StartCoroutine returns.
    /// </summary>
    IEnumerator Register_DS4()
    {
        DS4.registrationInProgress = true;

        DS4.registrationInProgress = false;

        yield break;
    }

    IEnumerator Register_Aim()
    {
        Aim.registrationInProgress = true;

        Aim.registrationInProgress = false;

        yield break;
    }

    IEnumerator Register_Move_Primary()
    {
        MoveP.registrationInProgress = true;

        MoveP.registrationInProgress = false;

        yield break;
    }

    IEnumerator Register_Move_Secondary()
    {
        MoveS.registrationInProgress = true;

        MoveS.registrationInProgress = false;

        yield break;
    }
    #endregion

    /// <summary>
    /// The stored slot is read at the next Register_Controllers call.
    /// </summary>
    public void Set_Callback(Update_Controller_Info cb, sbyte slotToMonitor)
    {
        updateCallabck = cb;
        slot = slotToMonitor;
    }

    public void Set_Reset_Callback(Controller_Reset_Occured cb)
    {
        resetNotificationCallback = cb;
    }

    /// <summary>
    /// Each controller gets the slot cast to byte, so -1 becomes 255 there while the tracking slot
    /// itself stays -1.
    /// </summary>
    public void Set_Slot(sbyte slotToMonitor)
    {
        slot = slotToMonitor;
        Aim.slot = (byte)slotToMonitor;
        DS4.slot = (byte)slotToMonitor;
        MoveP.slot = (byte)slotToMonitor;
        MoveS.slot = (byte)slotToMonitor;
    }

    /// <summary>
    /// Fills the slot only when none has been set, leaving an explicit choice untouched.
    /// </summary>
    public void Get_Default_Slot()
    {
        if(slot <= -1)
            slot = pelsara_GlobalVariables.controllingPlayerIndex;
    }
}
