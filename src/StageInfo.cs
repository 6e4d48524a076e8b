using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The caption before a run starts: the stage number and today's try, the daily challenge's try,
/// or a tutorial message.
/// </summary>
public class StageInfo : MonoBehaviour
{
	public Text titleText;
	public Text triesText;

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowEmpty()
	{
		Show(string.Empty, string.Empty);
	}

	public void ShowForStage(int levelPack, int levelNumber, int tries)
	{
		Show("Stage " + levelNumber, "Try " + tries);
		titleText.color = Database.Instance.GetColor(levelPack == 0 ? ColorType.Pack1 : ColorType.Pack2);
	}

	public void ShowForDaily(int tries)
	{
		Show("Daily Challenge", "Try " + tries);
	}

	public void ShowForTutorial(string message)
	{
		Show(message, string.Empty);
	}

	void Show(string title, string tries)
	{
		titleText.text = title;
		triesText.text = tries;
		gameObject.SetActive(true);
	}
}
