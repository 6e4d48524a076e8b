/// <summary>
/// The tutorial section scene 4 plays: its 1-based number, its level resource and its tempo.
/// </summary>
public class TutorialData
{
	public int sectionNumber;
	public string levelResource;
	public float bpm;
}
