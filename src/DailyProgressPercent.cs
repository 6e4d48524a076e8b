using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The run's progress through the level as a percent.
/// </summary>
public class DailyProgressPercent : MonoBehaviour
{
	public Text percentText;

	public void SetProgress(float progress)
	{
		percentText.text = Mathf.RoundToInt(progress * 100f) + "%";
	}

	public void SetColor(Color color)
	{
		percentText.color = color;
	}
}
