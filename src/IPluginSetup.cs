/// <summary>
/// Fills a PluginManager's services; PluginManager's Awake calls Setup with itself.
/// </summary>
public interface IPluginSetup
{
	void Setup(PluginManager pluginManager);
}
