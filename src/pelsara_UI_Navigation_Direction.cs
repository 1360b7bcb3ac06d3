/// <summary>
/// Four navigation directions stored as a byte, Up being 0.
/// </summary>
public enum pelsara_UI_Navigation_Direction : byte
{
    Up,
    Down,
    Left,
    Right
}
