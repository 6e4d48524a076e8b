/// <summary>
/// Two presets in declared order: Low is 0 and High is 1.
/// </summary>
public enum QualityPreset
{
	Low,
	High
}
