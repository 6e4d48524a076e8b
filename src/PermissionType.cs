/// <summary>
/// Device permissions by name; RECORD_AUDIO is the only value.
/// </summary>
public enum PermissionType
{
	RECORD_AUDIO
}
