/// <summary>
/// The music choice of a run: None until it is opened, Hidden once a music was chosen.
/// </summary>
public enum MusicSelectState
{
	None,
	Selecting,
	Hidden
}
