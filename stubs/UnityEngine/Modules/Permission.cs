// Stand-in for UnityEngine.Android.Permission: not an Android device, so no permission is granted and requests go nowhere.
namespace UnityEngine.Android
{
    public struct Permission
    {
        public static bool HasUserAuthorizedPermission(string permission) { return false; }
        public static void RequestUserPermission(string permission) { }
    }
}
