/*
 * Asks Android whether a permission is granted and requests it if needed. It does this through JNI
 * calls on the current Unity activity and the support library's compat classes. Each call disposes
 * its Java handles through nested using blocks.
 */
using UnityEngine;

public class AndroidPermissions
{
    public static bool CheckPermission(string permission)
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass contextCompatClass = new AndroidJavaClass("android.support.v4.content.ContextCompat"))
                {
                    int permissionCheck = contextCompatClass.CallStatic<int>("checkSelfPermission", activity, permission);
                    // Zero is Android's value for a granted permission. Any other result counts as
                    // not granted.
                    if (permissionCheck == 0)
                        return true;
                    else
                        return false;
                }
            }
        }
    }

    public static void RequestPermissions(string permission)
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass compactActivityClass = new AndroidJavaClass("android.support.v4.app.ActivityCompat"))
                {
                    // Requests the single permission with request code 0. The result arrives later
                    // through the activity, not as a return value.
                    compactActivityClass.CallStatic("requestPermissions", activity, new string[] { permission }, 0);
                }
            }
        }
    }
}
