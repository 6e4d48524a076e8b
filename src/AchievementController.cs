using UnityEngine;

/// <summary>
/// Checks the achievements at the start of a play session: owning every character unlocks
/// "Collect 'em all".
/// </summary>
public class AchievementController : MonoBehaviour
{
	public void Initialize()
	{
		foreach (Database.CharacterEntry entry in Database.Instance.GetAllCharacters())
		{
			if (!SaveManager.Instance.HasOwnedCharacter(entry.id))
			{
				return;
			}
		}

		PluginManager.Instance.GamePlatform.UnlockAchievement(Achievements.CollectEmAll.ToString());
	}
}
