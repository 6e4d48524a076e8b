/// <summary>
/// Four values in declared order: None is 0, and the three names are 1 to 3.
/// </summary>
public enum VoiceName
{
	None,
	Anna,
	Bence,
	Csaba
}
