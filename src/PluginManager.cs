using UnityEngine;

/// <summary>
/// Holds the platform services. Lives across scenes; created on first use when no scene holds one.
/// </summary>
public class PluginManager : MonoBehaviour
{
	static PluginManager sInstance;

	public Analytics Analytics { get; set; }
	public GamePlatform GamePlatform { get; set; }
	public Microtransactions Microtransactions { get; set; }
	public CloudSave CloudSave { get; set; }

	public static PluginManager Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = FindObjectOfType<PluginManager>();
				if (sInstance == null)
				{
					sInstance = new GameObject("PluginManager").AddComponent<PluginManager>();
				}
			}
			return sInstance;
		}
	}

	void Awake()
	{
		if (sInstance != null && sInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		sInstance = this;
		DontDestroyOnLoad(gameObject);

		IPluginSetup setup = new PluginSetupEditor();
		setup.Setup(this);
	}
}
