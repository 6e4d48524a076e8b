// Stand-in for the Java class com.unity3d.player.UnityPlayer and its activity: UnityPlayer.currentActivity
// is the phone's running activity, which keeps the runtime permissions the user has granted to the app
// (none until they are requested).
using System.Collections.Generic;

namespace JavaStandIns
{
	[UnityEngine.JavaClass("com.unity3d.player.UnityPlayer")]
	public class UnityPlayer
	{
		public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
	}

	public class UnityPlayerActivity
	{
		public readonly HashSet<string> grantedPermissions = new HashSet<string>();
	}
}
