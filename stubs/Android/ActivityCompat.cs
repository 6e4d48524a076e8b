// Stand-in for the Java class android.support.v4.app.ActivityCompat: requestPermissions shows the
// phone's permission dialog, where the user here always allows, so the activity holds the permissions
// afterwards.
using UnityEngine;

namespace JavaStandIns
{
	[UnityEngine.JavaClass("android.support.v4.app.ActivityCompat")]
	public class ActivityCompat
	{
		public static void requestPermissions(UnityPlayerActivity activity, string[] permissions, int requestCode)
		{
			foreach (string permission in permissions)
			{
				activity.grantedPermissions.Add(permission);
				Debug.Log("Permission granted: " + permission + " (request " + requestCode + ")");
			}
		}
	}
}
