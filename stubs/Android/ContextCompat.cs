// Stand-in for the Java class android.support.v4.content.ContextCompat: checkSelfPermission answers
// PERMISSION_GRANTED (0) for a permission the activity holds, PERMISSION_DENIED (-1) otherwise.
namespace JavaStandIns
{
	[UnityEngine.JavaClass("android.support.v4.content.ContextCompat")]
	public class ContextCompat
	{
		public const int PERMISSION_GRANTED = 0;
		public const int PERMISSION_DENIED = -1;

		public static int checkSelfPermission(UnityPlayerActivity context, string permission)
		{
			return context.grantedPermissions.Contains(permission) ? PERMISSION_GRANTED : PERMISSION_DENIED;
		}
	}
}
