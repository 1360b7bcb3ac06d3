/*
 * An empty static class: it holds no members and no state.
 */
namespace MelriVia
{
    public static class pelsara_CharacterType
    {
    }
}
