/// <summary>
/// Holds one rival's id, player name, ranking, power, point and leader id. The constructor does not
/// set the result, so it stays 0 until SetResult is called.
/// </summary>
public class RivalData
{
	public int _ID;
	public string _playername;
	public int _ranking;
	public int _power;
	public int _point;
	public int _leaderId;
	public int _result;

	public RivalData(int id, string playername, int ranking, int power, int point, int leaderId)
	{
		_ID = id;
		_playername = playername;
		_ranking = ranking;
		_power = power;
		_point = point;
		_leaderId = leaderId;
	}

	public void SetResult(int result)
	{
		_result = result;
	}
}
