/// <summary>
/// Holds one arena's id, arena id, name, type and condition array, stored exactly as passed to the
/// constructor.
/// </summary>
public class ArenaData {

	public int _ID;
	public int _arenaid;
	public string _arenaname;
	public int _arenatype;
	public int[] _conditions;

	public ArenaData(int id, int arenaid, string arenaname, int arenatype, int[] conditions)
	{
		_ID = id;
		_arenaid = arenaid;
		_arenaname = arenaname;
		_arenatype = arenatype;
		_conditions = conditions;
	}
}
