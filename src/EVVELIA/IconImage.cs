/*
 * Shows a downloaded icon texture for a character or an item, optionally after a delay of some
 * frames. Initialize must run first: it finds the Image, Bg and New children, hides the image and
 * sets _isInitialize. SetImage records the id and either loads at once or starts _counter. Update
 * then advances the counter each frame until it reaches _wait and calls SetTexture.
 */
using UnityEngine;

namespace EVVELIA {
public class IconImage : MonoBehaviour {

	public enum TYPE : int {
		CHARA	= 0,
		ITEM,
	};
	
	// 並び替えのタイプ
	public enum SORT : int {
		ID	= 0,
		PHYSICAL,
		FIGHTING,
		INTELLIGENCE,
		CHARMING,
		ELEGANT,
		GRADE,
		LEVEL,
	};
	
	// 条件
	int _type;
	
	// 並び替え条件
	int _sorttype;
	
	// 画像更新
	int _id;
	int _wait;
	
	// 初期化
	bool _isInitialize;
	
	/// <summary>
	/// -1 when no load is pending; otherwise the number of frames counted since SetImage.
	/// </summary>
	int _counter;

	GameObject _image;
	GameObject _bg;
	GameObject _new;
	GameObject _label;
	
	/// <summary>
	/// Indexed by _type, so TYPE.CHARA uses the first prefix and TYPE.ITEM the second.
	/// </summary>
	string[] ICONPATH = {"icon_chara_", "icon_item_"};
	string[] SORTPATH = {"button_job_id", "button_job_physical", "button_job_fighting", "button_job_intelligence", "button_job_charming", "button_job_elegant", "", "button_job_lv"};
	string[] SORTRANKPATH = {"", "button_job_D", "button_job_C", "button_job_B", "button_job_A", "button_job_S", ""};
	
	Color32 CURSORDEFAULT = new Color32(0, 0, 255, 255);
		
	///////////////////////////////////////////////////////////////////////////////
	// 初期化処理
	public void Initialize(TYPE type)
	{
		_type = (int)type;
		// Starting at -1 keeps the first SetImage call from being skipped as a repeat.
		_id = -1;
		_counter = -1;
		_image = transform.Find("Image").gameObject;
		_bg = transform.Find("Bg").gameObject;
		_new = transform.Find("New").gameObject;
		_new.SetActive(false);
		_image.SetActive(false);
		_isInitialize = true;
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// 更新処理
	void Update()
	{
		if(_isInitialize == false){
			return;
		}
		if(_counter == -1){
			return;
		}
		
		_counter++;
		// With waitframe 3, _counter goes from 0 to 1 and 2, and the texture is set on the third
		// Update.
		if(_counter < _wait){
			return;
		}
		_counter = -1;
		SetTexture();
	}

	///////////////////////////////////////////////////////////////////////////////
	// 長押しの無効化
	public void SetLongPress(bool isEnabled)
	{
		var mst = GetComponent<MessageTransfar>();
		mst._useLongPress = isEnabled;
	}

	///////////////////////////////////////////////////////////////////////////////
	// ボタンの無効化
	public void SetButtonDisabled()
	{
		var butt = GetComponent<UIButton>();
		butt.enabled = false;
		var boxc = GetComponent<BoxCollider>();
		boxc.enabled = false;
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// 画像設定
	public void SetImage(int id, int waitframe = 0)
	{
		// Repeating the current id does nothing, even with a different waitframe. A new id
		// replaces any pending load.
		if(_id == id){
			return;
		}
		_id = id;
		_wait = waitframe;
		if(_wait > 0){
			_counter = 0;
		}else{
			_counter = -1;
			SetTexture();
		}
	}

	///////////////////////////////////////////////////////////////////////////////
	// 画像解除
	public void ReleaseImage()
	{
		// Only hides the image and keeps _id, so a later SetImage with the same id returns early
		// and the image stays hidden.
		_image.SetActive(false);
	}

	///////////////////////////////////////////////////////////////////////////////
	// 選択用のマスク
	public void SetMask()
	{
	}

	///////////////////////////////////////////////////////////////////////////////
	// 選択用のマスク解除
	public void ReleaseMask()
	{
	}

	///////////////////////////////////////////////////////////////////////////////
	// 下記テクスチャを張り付け
	void SetTexture()
	{
		// The name is the type prefix plus the id, so item 12 gives "icon_item_12". The loader
		// receives it with "icon" as its second argument.
		string name = ICONPATH[_type] + _id;
		Debug.Log("vhs_IconImage.SetTexture( " + name + " )");
		UITexture tex = _image.GetComponent<UITexture>();
		tex.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(name, "icon");
		_image.SetActive(true);
	}
	
	public void SetNewIcon()
	{
		_new.SetActive(true);
	}
	
	public void ReleaseNewIcon()
	{
		_new.SetActive(false);
	}
}
}
