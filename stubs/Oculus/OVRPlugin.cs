// Stand-in for the Oculus Integration's OVRPlugin: a PC with no headset (the app has input focus, no user wears a headset) unless a test attaches one.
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

    // A test's own switch: the headset that is plugged in and worn.
    public static SystemHeadset headsetForTests = SystemHeadset.None;

    public static bool hasInputFocus { get { return true; } }
    public static bool userPresent { get { return headsetForTests != SystemHeadset.None; } }
    public static SystemHeadset GetSystemHeadsetType() { return headsetForTests; }
}
