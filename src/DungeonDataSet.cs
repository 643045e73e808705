/// <summary>
/// Pairs a static dungeon definition with its availability data and an item id.
/// </summary>
public class DungeonDataSet
{
	public staticdata.dungeon _sdDungeon;
	public quest_available_t _available;
	public string _itemid;
}
