/*
 * Stacks one row per rarity downward, each with its star icon and rate followed by "%", and puts
 * the lineup header below them. _posY is left at the bottom so the caller can continue the layout
 * from there.
 */
using UnityEngine;


namespace EVVELIA
{
/** ガチャ画面用。レアリティごとの提供割合の一覧を表示する。
 */
public class RarityRateList : MonoBehaviour
{
	public GameObject _prefabRarityRate;
	public GameObject _prefabLineUp;

	private float _posY;
	
	/** レアリティごとの割合を表示  */
	public void SetRarityRate( gacha_lineup_rarity_t[] lineupData)
	{
		// On null, nothing is added and _posY stays at its previous value, which is 0 on a new
		// instance.
		if ( lineupData == null )
		{
			Debug.Log("RarityRateList.SetRarityRate( lineupData == null )");
			return;
		}

		// With three rarities the rows sit at -65, -100 and -135, and the header lands at -205.
		_posY = -65.0f;


		for ( int i = 0; i < lineupData.Length; ++i )
		{
			// プレハブからオブジェクトを生成
			GameObject rarityRate = NGUITools.AddChild(gameObject, _prefabRarityRate);

			rarityRate.transform.localPosition = new Vector3(-20, _posY, 0);

			rarityRate.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "icon_rarity_star_" + lineupData[i].rarity.ToString( "D2" );

			dd_Number num = rarityRate.transform.Find("Numbers").GetComponent<dd_Number>();
			Debug.Log("rate = " + lineupData[i].rate);
			num.UpdateNumber( lineupData[i].rate.ToString() + "%", dd_Number.NumberColor.BASECOLOR, false );

			_posY -= 35.0f;
		}

		_posY -= 35.0f;

		GameObject lineup = NGUITools.AddChild(gameObject, _prefabLineUp);
		lineup.transform.localPosition = new Vector3(0, _posY, 0);
	}

	/** ポジションワイ返し  */
	public float GetPosY()
	{
		return _posY;
	}
}
}
