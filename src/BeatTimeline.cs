/// <summary>
/// The tempo of a run: one beat every 60 / bpm seconds.
/// </summary>
public class BeatTimeline
{
	public float bpm;

	public BeatTimeline(float bpm)
	{
		this.bpm = bpm;
	}

	public float BeatInterval
	{
		get { return 60f / bpm; }
	}
}
