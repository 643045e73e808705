/*
 * Pairs a dd_Number display with an attribute icon. Initialization must be called first to find
 * the "Numbers" and "Sprite" children; after that, the two update methods set the digits and the
 * icon.
 */
using UnityEngine;

// 属性表示用
public class dd_AtrNumbers : MonoBehaviour {

	// 数字
	dd_Number _numbers;

	// 属性スプライト
	UISprite _atrSprite;
	
	///////////////////////////////////////////////////////////////////////////////
	// プレハブ名リスト
	string[] _atrSpriteName = {"",
							   "atr_icon_fire_s",
							   "atr_icon_water_s",
							   "atr_icon_earth_s",
							   "atr_icon_thunder_s",
							   "atr_icon_wind_s",
							   "atr_icon_light_s",
							   "atr_icon_dark_s"};

	///////////////////////////////////////////////////////////////////////////////
	// 初期化
	public void Initialization()
	{
		_numbers = transform.Find("Numbers").GetComponent<dd_Number>();
		_atrSprite = transform.Find("Sprite").GetComponent<UISprite>();
	}

	///////////////////////////////////////////////////////////////////////////////
	// 数字を更新
	public void UpdateNumber(string num, dd_Number.NumberColor changecolor = dd_Number.NumberColor.BASECOLOR)
	{
		_numbers.UpdateNumber(num, changecolor);
	}

	///////////////////////////////////////////////////////////////////////////////
	// 属性アイコンを更新
	public void UpdateAtrSprite(int atrColor)
	{
		// atrColor indexes _atrSpriteName, so it must be 0 to 7; 0 gives an empty sprite name.
		_atrSprite.spriteName = _atrSpriteName[atrColor];
	}
}
