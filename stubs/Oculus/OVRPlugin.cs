// Stand-in for the Oculus Integration's OVRPlugin: the runtime's view of the stand-in headset (StandIn.XRHeadset), a Quest 2 on Link.
// The app keeps the input focus; the user is present while the attached headset is worn.
public static class OVRPlugin
{
    public enum SystemHeadset
    {
        None = 0,
        Oculus_Quest = 8,
        Oculus_Quest_2 = 9,
        Oculus_Link_Quest = 0x1003,
        Oculus_Link_Quest_2 = 0x1004
    }

    public static bool hasInputFocus { get { return true; } }
    public static bool userPresent { get { return StandIn.XRHeadset.worn; } }
    public static SystemHeadset GetSystemHeadsetType() { return StandIn.XRHeadset.attached ? SystemHeadset.Oculus_Link_Quest_2 : SystemHeadset.None; }
}
