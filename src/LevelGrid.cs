using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The grid of the level select screen: one LevelButton per stage of the shown level pack.
/// </summary>
public class LevelGrid : MonoBehaviour {
	public LevelButton levelButtonPrefab;

	private List<LevelButton> buttons = new List<LevelButton>();

	/// <summary>
	/// Replaces the buttons with those of the given pack and returns the first one.
	/// </summary>
	public GameObject ShowLevelPack(LevelSelectGui gui, int packIndex, Database.LevelPack pack) {
		foreach (LevelButton old in buttons) {
			Destroy(old.gameObject);
		}
		buttons.Clear();

		int totalPoints = ConfigDatabase.Instance.pointsConfig.TotalPoints;
		for (int i = 0; i < pack.levelResources.Length; i++) {
			LevelButton button = Instantiate(levelButtonPrefab);
			button.transform.SetParent(transform);
			button.transform.localScale = Vector3.one;
			button.name = "Level Button " + (i + 1);
			button.gameObject.SetActive(true);

			int points = SaveManager.Instance.GetLevelProgress(packIndex, i).pointsCollected;
			bool locked = !SaveManager.Instance.IsLevelUnlocked(packIndex, i);
			button.Setup(gui, pack.levelResources[i], packIndex, i, points, totalPoints, GetStars(points), locked);

			buttons.Add(button);
		}

		return buttons[0].gameObject;
	}

	/// <summary>
	/// One star for each of the easy, medium and hard point marks reached.
	/// </summary>
	int GetStars(int points) {
		int stars = 0;
		if (points >= ConfigDatabase.Instance.pointsConfig.easyPoints) {
			stars++;
		}
		if (points >= ConfigDatabase.Instance.pointsConfig.mediumPoints) {
			stars++;
		}
		if (points >= ConfigDatabase.Instance.pointsConfig.hardPoints) {
			stars++;
		}
		return stars;
	}
}
