/// <summary>
/// Told by BeatController at each beat while it plays.
/// </summary>
public interface IBeatListener
{
	void OnBeat(int beatNumber, float beatTime);
}
