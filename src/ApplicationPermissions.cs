/*
 * Maps app-level permission types to Android permission strings and forwards checks and requests
 * to AndroidPermissions.
 */
using System.Collections.Generic;

public class ApplicationPermissions
{
    static Dictionary<PermissionType, string> androidPermissions;

    static ApplicationPermissions()
    {
        androidPermissions = new Dictionary<PermissionType, string>();
        androidPermissions.Add(PermissionType.RECORD_AUDIO, "android.permission.RECORD_AUDIO");
    }

    public static bool CheckPermission(PermissionType permission)
    {
        // Only RECORD_AUDIO is mapped, so any other type throws KeyNotFoundException from the
        // indexer.
        return AndroidPermissions.CheckPermission(androidPermissions[permission]);
    }

    public static void RequestPermissions(PermissionType permission)
    {
        AndroidPermissions.RequestPermissions(androidPermissions[permission]);
    }
}
