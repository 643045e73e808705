using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Reads a scenario script. A script is a JSON object whose "scenario" list holds one entry per
/// line spoken, in order:
/// {"scenario":[{"chara_id":101,"text":"..."},{"chara_id":0,"name":"???","text":"..."}]}
/// chara_id names the speaker (staticdata.chara ID); 0 or none is narration, shown with the
/// entry's own "name". GetCharaIdList gives the speakers, each once, so their portraits can be
/// loaded before the scenario plays.
/// </summary>
public class ScenarioParser
{
	public class Talk
	{
		public int chara_id;
		public string name;
		public string text;
	}

	private List<Talk> _talkList = new List<Talk>();

	public ScenarioParser( string jsonText )
		: this( Json.Deserialize( jsonText ) as Dictionary<string, object> )
	{
	}

	public ScenarioParser( Dictionary<string, object> data )
	{
		if( data == null )
		{
			return;
		}
		object lines;
		if( data.TryGetValue( "scenario", out lines ) == false )
		{
			return;
		}
		List<object> list = lines as List<object>;
		if( list == null )
		{
			return;
		}
		foreach( object one in list )
		{
			Dictionary<string, object> line = one as Dictionary<string, object>;
			if( line == null )
			{
				continue;
			}
			Talk talk = new Talk();
			talk.chara_id = GetInt( line, "chara_id" );
			talk.name = GetString( line, "name" );
			talk.text = GetString( line, "text" );
			_talkList.Add( talk );
		}
	}

	/// <summary>
	/// The lines in the order they are spoken.
	/// </summary>
	public List<Talk> GetTalkList()
	{
		return _talkList;
	}

	/// <summary>
	/// Character IDs of the speakers, in the order they first speak; narration is left out.
	/// </summary>
	public int[] GetCharaIdList()
	{
		List<int> ids = new List<int>();
		foreach( Talk talk in _talkList )
		{
			if( talk.chara_id != 0 && ids.Contains( talk.chara_id ) == false )
			{
				ids.Add( talk.chara_id );
			}
		}
		return ids.ToArray();
	}

	private static int GetInt( Dictionary<string, object> line, string key )
	{
		object value;
		if( line.TryGetValue( key, out value ) == false || value == null )
		{
			return 0;
		}
		// MiniJSON gives integers as long, other numbers as double; ids may also come as text.
		if( value is long )
		{
			return (int)(long)value;
		}
		if( value is double )
		{
			return (int)(double)value;
		}
		int parsed;
		return int.TryParse( value.ToString(), out parsed ) ? parsed : 0;
	}

	private static string GetString( Dictionary<string, object> line, string key )
	{
		object value;
		if( line.TryGetValue( key, out value ) == false || value == null )
		{
			return string.Empty;
		}
		return value.ToString();
	}
}
