/// <summary>
/// None is 0, followed by Voice1 to Voice3, numbered 1 to 3 in order.
/// </summary>
public enum VoiceType
{
	None,
	Voice1,
	Voice2,
	Voice3
}
