// Namespaces the code imports (DatabaseEntries in TerrainEditorController, GameAnalyticsSDK in
// AdvertManager and SupersonicManager) without using any of their types.
namespace DatabaseEntries
{
}

namespace GameAnalyticsSDK
{
}
