// Stand-in for libraries that the game only imports with `using` and never calls: namespaces that hold only a marker, so that the compiler knows them.
namespace Pathfinding { internal static class NamespaceMarker { } }
namespace KoganeUnityLib { internal static class NamespaceMarker { } }
namespace EPOOutline { internal static class NamespaceMarker { } }
namespace Whinarn.UnityMeshSimplifier { internal static class NamespaceMarker { } }
namespace MovementEffects { internal static class NamespaceMarker { } }
namespace IntSignedCompress { internal static class NamespaceMarker { } }
namespace FloatSignedCompress { internal static class NamespaceMarker { } }
namespace QuatCompress { internal static class NamespaceMarker { } }
namespace HalfFloatCompressor { internal static class NamespaceMarker { } }
namespace UnityEngine.Audio { internal static class NamespaceMarker { } }
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace Unity.Collections { internal static class NamespaceMarker { } }
namespace UI { internal static class NamespaceMarker { } }
