using UnityEngine;
using System.Collections.Generic;
using EVVELIA;

/// <summary>
/// Talk window of the dungeon (start, before and after the boss): plays a scenario script
/// (ScenarioParser) line by line with the speaker's portrait, name and typed text. A tap on the
/// window finishes the typing or goes to the next line; after the last line the done callback
/// is called. The dungeon loads the speakers' portraits before it plays.
/// </summary>
public class ScenarioPlayerForDungeon : MonoBehaviour
{
	private const float _CHARS_PER_SECOND = 30f;

	public UITextureWithAlpha _textureChara;
	public UILabel _labelName;
	public UILabel _labelText;
	public GameObject _goNextIcon;

	private List<ScenarioParser.Talk> _talkList = new List<ScenarioParser.Talk>();
	private int _index;
	private float _typed;
	private bool _playing;
	private string _graID = string.Empty;
	private System.Action<GameObject> _doneCallback;

	public void SetScenario( string jsonData )
	{
		_talkList = new ScenarioParser( jsonData ).GetTalkList();
		_playing = true;
		gameObject.SetActive( true );
		if( _talkList.Count == 0 )
		{
			Finish();
			return;
		}
		ShowTalk( 0 );
	}

	public void SetDoneCallback( System.Action<GameObject> callback )
	{
		_doneCallback = callback;
	}

	/// <summary>
	/// Hides the window and lets go of the portrait.
	/// </summary>
	public void ReleaseScenarioPlayer()
	{
		_playing = false;
		_graID = string.Empty;
		if( _textureChara != null )
		{
			_textureChara.mainTexture = null;
			_textureChara.maskTexture = null;
		}
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Tap on the window (NGUI sends OnClick to the collider's object).
	/// </summary>
	void OnClick()
	{
		if( _playing == false )
		{
			return;
		}
		string text = _talkList[_index].text;
		if( Mathf.FloorToInt( _typed ) < text.Length )
		{
			_typed = text.Length;
			UpdateText();
			return;
		}
		if( _index + 1 < _talkList.Count )
		{
			ShowTalk( _index + 1 );
		}
		else
		{
			Finish();
		}
	}

	void Update()
	{
		if( _playing == false || _talkList.Count == 0 )
		{
			return;
		}
		if( Mathf.FloorToInt( _typed ) < _talkList[_index].text.Length )
		{
			_typed += _CHARS_PER_SECOND * Time.deltaTime;
			UpdateText();
		}
	}

	private void ShowTalk( int index )
	{
		_index = index;
		_typed = 0f;
		ScenarioParser.Talk talk = _talkList[index];

		staticdata.chara sdChara = ( talk.chara_id != 0 ) ? dd_DataPool.root.GetSDCharaData( talk.chara_id ) : null;
		if( sdChara != null )
		{
			_labelName.text = ( sdChara.name != null && sdChara.name.Length > 0 ) ? sdChara.name[0] : talk.name;
			if( _textureChara != null )
			{
				_textureChara.gameObject.SetActive( true );
			}
			if( _textureChara != null && _graID != sdChara.gra_id )
			{
				_graID = sdChara.gra_id;
				ScreenController.SetCharaTexture( _textureChara, _graID );
			}
		}
		else
		{
			// Narration: no portrait.
			_labelName.text = talk.name;
			if( _textureChara != null )
			{
				_textureChara.gameObject.SetActive( false );
			}
			_graID = string.Empty;
		}
		UpdateText();
	}

	private void UpdateText()
	{
		string text = _talkList[_index].text;
		int length = Mathf.Min( text.Length, Mathf.FloorToInt( _typed ) );
		_labelText.text = text.Substring( 0, length );
		if( _goNextIcon != null )
		{
			_goNextIcon.SetActive( length >= text.Length );
		}
	}

	private void Finish()
	{
		_playing = false;
		if( _doneCallback != null )
		{
			_doneCallback( gameObject );
		}
	}
}
