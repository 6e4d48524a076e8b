/*
 * Shows or hides the spinner image by switching its alpha between fully opaque and fully
 * transparent, keeping the color white.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSpinner : MonoBehaviour {

	public Image image;
	
	public void HideAll()
	{
		image.color = new Color (1f, 1f, 1f, 0f);
	}

	public void StartSpinning()
	{
		image.color = new Color(1f,1f,1f,1f);
	}

	public void StopSpinning()
	{
		image.color = new Color(1f,1f,1f,0f);
	}
}
