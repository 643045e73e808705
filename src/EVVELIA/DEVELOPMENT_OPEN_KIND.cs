using CONSTPARAM;

namespace EVVELIA
{
	/// <summary>
	/// Buildings opened by the story.
	/// </summary>
	public enum DEVELOPMENT_OPEN_KIND
	{
		KIND_ARENA = DEF_building_type.arena,
	}
}
