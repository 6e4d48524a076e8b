using UnityEngine;

/// <summary>
/// Shows the background and its particles as the quality settings say, now and after each change.
/// </summary>
public class BackgroundShaderController : MonoBehaviour
{
	public GameObject background;
	public GameObject backgroundParticles;

	public void Initialize()
	{
		ApplyQuality(QualityManager.Instance.GetQuality());
		QualityManager.Instance.onQualityChanged += ApplyQuality;
	}

	void ApplyQuality(QualitySettingsData settings)
	{
		background.SetActive(settings.showBackground);
		backgroundParticles.SetActive(settings.showBackground && settings.showBackgroundParticles);
	}
}
