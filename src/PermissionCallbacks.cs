/*
 * Wraps an Android Java helper that checks for and requests write permission, and reports the
 * outcome as a bool through a static event. RequestPermission answers at once if permission is
 * already held. Otherwise it asks the Java side and sets a pending flag. The outcome then arrives
 * in one of two ways: through Permission_Request_Callback with a text key, or by a fresh check
 * when the app regains focus. Start must run before any request, because it creates the Java
 * object that every check calls.
 */
using UnityEngine;

public class PermissionCallbacks : MonoBehaviour {

    public delegate void PermissionRequestCallback(bool success);

    public static PermissionCallbacks instance = null;

    public static event PermissionRequestCallback permissionRequestCallback;

    private readonly string PERMISSION_REQUSET_GRANTED_KEY = "accept";
    private readonly string PERMISSION_REQUSET_DENIED_KEY = "denied";

    private bool isRequestForPermission;
    public static AndroidJavaObject permissionFetcher;

    void Start()
    {
        instance = this;

        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        permissionFetcher = new AndroidJavaObject("com.tag.permissionsgetter.PermissionFetcher", unityActivity);
    }

    void OnApplicationFocus(bool focus)
    {
        // A focus gain triggers a fresh check only while a request is pending, so ordinary focus
        // changes report nothing.
        if (focus && isRequestForPermission)
        {
            if (CheckForPermission())
            {
                Debug.Log("OnApplicationFocus Permission_Request_Callback accept");
                Permission_Request_Callback(PERMISSION_REQUSET_GRANTED_KEY);
            }
            else
            {
                Debug.Log("OnApplicationFocus Permission_Request_Callback denied");
                Permission_Request_Callback(PERMISSION_REQUSET_DENIED_KEY);
            }
            this.isRequestForPermission = false;
        }
    }

    private bool CheckForPermission()
    {
        return permissionFetcher.Call<bool>("CheckForWritePermission");
    }

    public void RequestPermission()
    {
        Debug.Log("Invoke call for reuesting permissions : is obj null " + (permissionFetcher == null));
        if (!CheckForPermission())
        {
            permissionFetcher.Call("RequestWritePermission");
            this.isRequestForPermission = true;
        }
        else
        {
            Permission_Request_Callback(PERMISSION_REQUSET_GRANTED_KEY);
        }
    }

    public void Permission_Request_Callback(string callbackString)
    {
        Debug.Log("<<<<<<<<<--------------Permission call back......" + callbackString);
        this.isRequestForPermission = false;
        if (permissionRequestCallback != null)
        {
            Debug.Log("Raise permissionRequestCallback");
            // Only the text "accept", after trimming surrounding whitespace, counts as granted;
            // any other string reports false.
            permissionRequestCallback.Invoke(callbackString.Trim().Equals(PERMISSION_REQUSET_GRANTED_KEY));
        }
        else
            Debug.Log("Null permissionRequestCallback");
    }
}
