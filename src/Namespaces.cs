// Namespaces the code imports; their types live elsewhere or are not needed here.
namespace DatabaseEntries
{
	/// <summary>
	/// Marks the namespace of the database entry types (TerrainEditorController imports it).
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Marks the namespace of the analytics SDK (AdvertManager and SupersonicManager import it).
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
