/*
 * Reads Application.systemLanguage afresh on each call, giving either its enum name as a string
 * or, for the two Chinese variants, the script they are written in.
 */
using UnityEngine;

/// <summary>
/// The phone's language, and which Chinese script it uses.
/// </summary>
public static class LanguageChecker
{
	public enum ChineseLanguageType
	{
		Traditional,
		Simplified,
		Unknown
	}

	public static string GetCurrentLanguage()
	{
		return Application.systemLanguage.ToString();
	}

	public static ChineseLanguageType GetChineseLanguageType()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.ChineseTraditional:
				return ChineseLanguageType.Traditional;
			case SystemLanguage.ChineseSimplified:
				return ChineseLanguageType.Simplified;
			// Every other language, including the generic Chinese value, gives Unknown.
			default:
				return ChineseLanguageType.Unknown;
		}
	}
}
