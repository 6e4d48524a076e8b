/*
 * Fills a points slider and its "points/total" text, and lights each star image once the points
 * reach its threshold. SetStarValue stores and places one star's threshold; SetTotalPointsProgress
 * recolours every star against the stored thresholds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage's points bar: the points of the total, and the three stars lit at their points.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	public Slider bar;
	public Text pointsText;
	public Image[] stars;
	public Color starOnColor = Color.yellow;
	public Color starOffColor = Color.gray;
	public float barWidth = 400f;

	/// <summary>
	/// Thresholds start at 0, so a star whose value was never set shows as lit.
	/// </summary>
	private int[] starPoints = new int[3];
	private int currentPoints;

	public void SetTotalPointsProgress(int points, int totalPoints, bool animate)
	{
		currentPoints = points;
		bar.value = (float)points / totalPoints;
		pointsText.text = points + "/" + totalPoints;

		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].color = points >= starPoints[i] ? starOnColor : starOffColor;
		}
	}

	public void SetStarValue(int starIndex, int points, int totalPoints)
	{
		starPoints[starIndex] = points;
		stars[starIndex].color = currentPoints >= points ? starOnColor : starOffColor;
		// A star at 60 of 120 points on a 400-wide bar sits at x 200.
		stars[starIndex].transform.localPosition = new Vector3(barWidth * points / totalPoints, 0f, 0f);
	}
}
