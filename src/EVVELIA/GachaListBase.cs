/*
 * A base component for one gacha entry in a list. SetData stores the group's gachas, loads a
 * banner named from the first gacha's first graphic id, and writes that gacha's begin–end period.
 * Two flags then decide whether the period and the detail button show, and subclasses set them
 * before calling the base SetData.
 */
using UnityEngine;
using System;


namespace EVVELIA
{
public class GachaListBase : MonoBehaviour
{
	// ユニティゲームオブジェクト.

	/** ボタン */
	public GameObject _goButton;

	/** テクスチャー位置ゲームオブジェクト */
	public GameObject _goTexturePos;
	/** 期間背景ゲームオブジェクト */
	public GameObject _goBgTerm;
	/** 期間テキストゲームオブジェクト */
	public GameObject _goTextTerm;
	/** 期間数値 */
	public dd_Number _numTerm;

	/** 詳細ボタン */
	public GameObject _buttonDetail;

	/** 背景 */
	public UISprite		_background;


protected gacha_t[] _gachaList;
protected bool				_isTerm = true;
protected bool				_isDetail = true;

	public virtual void SetData( gacha_t[] gachaList )
	{
		_gachaList = gachaList;

		SetTexture();
		SetTerm();
	
		_buttonDetail.SetActive(_isDetail);
	}

	public void SetButtonName( string buttonName )
	{
		_goButton.name = buttonName;	
	}

	public void SetDetailButtonName( string buttonName )
	{
		_buttonDetail.name = buttonName;	
	}

	private void SetTexture()
	{
		UITexture texture = _goTexturePos.GetComponent<UITexture>();

		// Only the first gacha's first graphic id names the banner, so gra_id[0] of 12 loads
		// banner_12. A missing texture logs a warning and leaves the previous texture in place.
		VGAssetBundleOnDemandLoader.GetTextureLoader(
			"banner_" + _gachaList[0].gra_id[0].ToString(),
			(Func<Texture2D> texture2d) =>
			{
				if ( texture2d == null )
				{
					Debug.LogWarning("banner_" + _gachaList[0].gra_id[0].ToString() + " notFound.");
					return;
				}

	    		texture.mainTexture = texture2d();
    			
    			return;
			}
		);
	}

	public float GetObjectHeight()
	{
		// Read at call time, so it reflects any size change already made to that sprite.
		UISprite back = transform.Find("Sprite_Bg").GetComponent< UISprite >();
		return back.localSize.y;
	}

	private void SetTerm()
	{
		string beginTime	= dd_TextFunction.GetDate( _gachaList[0].begin );
		string endTime		= dd_TextFunction.GetDate( _gachaList[0].end );

		string formatString = beginTime + " - " + endTime;
		if ( !_isTerm )
		{
			formatString = string.Empty;
			// This takes 32 off the current height, so each SetData call with the period off
			// shrinks the background again.
			_background.height = _background.height - 32;
		}

		_numTerm.UpdateNumber( formatString, dd_Number.NumberColor.BASECOLOR, false );
		_numTerm.UpdateDepth( 15 );

		_goBgTerm.SetActive( _isTerm );
		_goTextTerm.SetActive( _isTerm );
	}
}

}
