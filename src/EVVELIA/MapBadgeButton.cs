using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
	/// <summary>
	/// マップに配置するバッジボタンを管理するクラス
	/// </summary>
	public class MapBadgeButton : MonoBehaviour {

		public UISprite _spriteBadge;
		public dd_Number _numberBadge;

		/// <summary>
		/// Badgeを見えなくする。
		/// </summary>
		/// <param name="isVisible">If set to <c>true</c> is visible.</param>
		public void SetBadgeVisible(bool isVisible)
		{
			_spriteBadge.gameObject.SetActive(isVisible);
		}

		/// <summary>
		/// バッジに表示する番号を設定する。
		/// </summary>
		/// <param name="num">ＵＩNumberに設定する番号</param>
		public void SetBadgeNumber(int num)
		{
			_numberBadge.UpdateNumber(num.ToString(), dd_Number.NumberColor.BASECOLOR, false);
        	// Depth is raised after each update so the digits stay above the badge sprite.
        	_numberBadge.UpdateDepth( 10 );
		}
	}

}
