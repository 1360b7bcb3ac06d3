// Stand-in for the UnityEngine.Serialization namespace, which the game only imports with `using`.
namespace UnityEngine.Serialization
{
    internal static class SerializationNamespaceMarker { }
}
