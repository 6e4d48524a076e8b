/// <summary>
/// The stage scene 4 plays: its level resource, its pack and its 0-based number in the pack.
/// </summary>
public class StageData
{
	public string levelResource;
	public int levelPackNumber;
	public int levelNumber;

	public StageData()
	{
	}

	public StageData(string levelResource, int levelPackNumber, int levelNumber)
	{
		this.levelResource = levelResource;
		this.levelPackNumber = levelPackNumber;
		this.levelNumber = levelNumber;
	}
}
