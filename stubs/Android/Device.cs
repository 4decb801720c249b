// Stand-in for the Android activity and the permissions plugin (com.unity3d.player.UnityPlayer, com.tag.permissionsgetter.PermissionFetcher): permissions are granted.
namespace AndroidDevice
{
    public class Activity { }

    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();
    }

    public class PermissionFetcher
    {
        public PermissionFetcher(object activity) { }
        public bool CheckForWritePermission() => true;
        public void RequestWritePermission() => Radio.Answer("PermissionCallbacks", "Permission_Request_Callback", "accept");
    }
}
