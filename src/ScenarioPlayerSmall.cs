using UnityEngine;
using EVVELIA;

/// <summary>
/// Small talk window: one character's lines, page by page, each typed out. NextButtonPressed
/// finishes the typing, or turns to the next page, or ends the talk after the last page. With
/// autoNext the pages turn and the talk ends by themselves a moment after each page is typed.
/// The done callback is called once when the talk ends.
/// </summary>
public class ScenarioPlayerSmall : MonoBehaviour
{
	private const float _CHARS_PER_SECOND = 30f;
	private const float _AUTO_NEXT_WAIT = 2.0f;

	public UILabel _labelName;
	public UILabel _labelText;
	public GameObject _goNextIcon;

	private string[] _texts = new string[0];
	private int _page;
	private float _typed;
	private bool _autoNext;
	private float _autoWait;
	private bool _done;
	private System.Action<GameObject> _doneCallback;

	public void SetScenario( staticdata.chara sdChara, string text, Vector3 pos, bool autoNext )
	{
		SetScenario( sdChara, new string[] { text }, pos, autoNext );
	}

	public void SetScenario( staticdata.chara sdChara, string[] texts, Vector3 pos, bool autoNext )
	{
		gameObject.SetActive( true );
		transform.localPosition = pos;
		_labelName.text = ( sdChara != null && sdChara.name != null && sdChara.name.Length > 0 ) ? sdChara.name[0] : string.Empty;
		_texts = ( texts != null ) ? texts : new string[0];
		_autoNext = autoNext;
		_done = false;
		ShowPage( 0 );
	}

	public void SetDoneCallback( System.Action<GameObject> callback )
	{
		_doneCallback = callback;
	}

	public void NextButtonPressed()
	{
		NextButtonPressedPlusCheck();
	}

	/// <summary>
	/// False while the page is still being typed (the press only finishes it); true when the press
	/// turned the page or ended the talk.
	/// </summary>
	public bool NextButtonPressedPlusCheck()
	{
		if( IsTyping() )
		{
			_typed = CurrentText().Length;
			UpdateText();
			return false;
		}
		if( _page + 1 < _texts.Length )
		{
			ShowPage( _page + 1 );
		}
		else
		{
			Finish();
		}
		return true;
	}

	public void DestroyThis()
	{
		Destroy( gameObject );
	}

	void Update()
	{
		if( _done )
		{
			return;
		}
		if( IsTyping() )
		{
			_typed += _CHARS_PER_SECOND * Time.deltaTime;
			UpdateText();
			return;
		}
		if( _autoNext )
		{
			_autoWait += Time.deltaTime;
			if( _autoWait >= _AUTO_NEXT_WAIT )
			{
				NextButtonPressedPlusCheck();
			}
		}
	}

	private void ShowPage( int page )
	{
		_page = page;
		_typed = 0f;
		_autoWait = 0f;
		UpdateText();
	}

	private void UpdateText()
	{
		string text = CurrentText();
		int length = Mathf.Min( text.Length, Mathf.FloorToInt( _typed ) );
		_labelText.text = text.Substring( 0, length );
		if( _goNextIcon != null )
		{
			_goNextIcon.SetActive( length >= text.Length );
		}
	}

	private bool IsTyping()
	{
		return Mathf.FloorToInt( _typed ) < CurrentText().Length;
	}

	private string CurrentText()
	{
		if( _page < _texts.Length && _texts[_page] != null )
		{
			return _texts[_page];
		}
		return string.Empty;
	}

	private void Finish()
	{
		if( _done )
		{
			return;
		}
		_done = true;
		if( _doneCallback != null )
		{
			_doneCallback( gameObject );
		}
	}
}
