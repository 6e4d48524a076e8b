/*
 * Stores quality settings through the save manager. GetQuality returns the saved settings, or the
 * high preset when none are saved, and SetQuality saves the new settings and then notifies the
 * onQualityChanged listeners.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour
{
	public QualitySettingsData lowPreset;
	public QualitySettingsData highPreset;

	/// <summary>
	/// Starts as an empty delegate, so SetQuality can invoke it without a null check.
	/// </summary>
	public System.Action<QualitySettingsData> onQualityChanged = (a) => {};

	private static QualityManager instance = null;
	public static QualityManager Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<QualityManager>();
			}
			
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}
	
	public QualitySettingsData GetQuality()
	{
		QualitySettingsData settings = SaveManager.Instance.GetQualitySettings();

		if (settings == null)
		{
			settings = GetDefaultQuality();
		}

		return settings;
	}

	public void SetQuality(QualityPreset preset)
	{
		// Presets other than Low and High fall through and change nothing.
		switch (preset)
		{
			case QualityPreset.Low:
				SetQuality(lowPreset);
				break;
			case QualityPreset.High:
				SetQuality(highPreset);
				break;
		}
	}

	public void SetQuality(QualitySettingsData settings)
	{
		SaveManager.Instance.SetQualitySettings(settings);

		onQualityChanged(settings);
	}

	private QualitySettingsData GetDefaultQuality()
	{
		return highPreset;
	}
}

[System.Serializable]
[FullSerializer.fsObject]
public class QualitySettingsData
{
	public QualityPreset preset;

	/// <summary>
	/// Every effect defaults to on.
	/// </summary>
	public bool showBackground = true;
	public bool showBackgroundParticles = true;
	public bool showBlobParticles = true;
	public bool animatePickups = true;
	public bool animateTiles = true;
	public bool animateGui = true;
}
