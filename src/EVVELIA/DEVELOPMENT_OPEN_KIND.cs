namespace EVVELIA
{
	/// <summary>
	/// Buildings opened by the story, valued as CONSTPARAM.DEF_building_type.
	/// </summary>
	public enum DEVELOPMENT_OPEN_KIND
	{
		KIND_ARENA = 3,
	}
}
