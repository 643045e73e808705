/// <summary>
/// Plain record of a friend candidate's id, character, attack, hp, level, points and name; _friend
/// is false when omitted.
/// </summary>
public class FriendData
{
	public int _ID;
	public int _characterId;
	public int _atk;
	public int _hp;
	public int _level;
	public int _point;
	public string _name;
	public bool _friend;

	public FriendData(int id, int characterid, int atk, int hp, int level, int point, string name, bool friend = false)
	{
		_ID = id;
		_characterId = characterid;
		_atk = atk;
		_hp = hp;
		_level = level;
		_point = point;
		_name = name;
		_friend = friend;
	}
}
