// Score multiplier for bombs dropped from at least this height above the target
[System.Serializable]
public class BombHitMultiplier
{
    public float height;
    public int multiplier = 1;
}
