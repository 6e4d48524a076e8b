/// <summary>
/// One cloud save by id: raw bytes plus name, description and modification time.
/// </summary>
public class CloudSaveData
{
	public string id;
	public string name;
	public string description;
	public long lastModifiedTimestamp;
	public byte[] data;
}
