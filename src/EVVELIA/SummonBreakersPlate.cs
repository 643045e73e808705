using UnityEngine;
using EVVELIA;
using staticdata;

namespace EVVELIA
{
	/// <summary>
	/// 招集ランプリスト.
	/// </summary>
	public class SummonBreakersPlate : MonoBehaviour {
		/// <summary>
		/// ガチャ背景画像.
		/// </summary>
		public UITexture _texture;

		/// <summary>
		/// ガチャ1回ボタン.
		/// </summary>
		public GameObject _buttonGachaOne;

		/// <summary>
		/// ガチャ10回ボタン.
		/// </summary>
		public GameObject _buttonGachaTen;

		/// <summary>
		/// ダイアモンド数.
		/// </summary>
		public dd_Number _numCrystal;

		/// <summary>
		/// 使用量1.
		/// </summary>
		public dd_Number _numUseOne;

		/// <summary>
		/// 使用量10.
		/// </summary>
		public dd_Number _numUseTen;

		/// <summary>
		/// ガチャリスト.
		/// </summary>
		private gacha_t[] _gachaList;

		/// <summary>
		/// ガチャ1回リスト.
		/// </summary>
		private gacha_t _gachaOne;

		/// <summary>
		/// ガチャ10回リスト.
		/// </summary>
		private gacha_t _gachaTen;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize() {
			// データを取得
			_gachaList = dd_DataCommon.root._selectGachaList;
			_gachaOne = null;
			_gachaTen = null;
			// Classifies by the ID's low digits: last two digits 10 or more mean ten-draw,
			// otherwise a last digit of 1 means one-draw. For example 1210 is ten-draw and 1201 is
			// one-draw, while 1202 matches neither and is ignored.
			for(int i = 0; i < _gachaList.Length; ++i) {
				// ガチャ10回
				if(_gachaList[i].ID % 100 >= 10) {
					_gachaTen = _gachaList[i];
				}
				// ガチャ1回
				else if(_gachaList[i].ID % 10 == 1) {
					_gachaOne = _gachaList[i];
				}
			}
			
			// ダイヤの有無で設定を制御
			if(_gachaOne != null) {
				_numUseOne.UpdateNumber("" + _gachaOne.price, dd_Number.NumberColor.BASECOLOR);
				_numUseOne.UpdateDepth(35);
				_buttonGachaOne.SetActive(true);
			}
			else {
				_buttonGachaOne.SetActive(false);
			}
			if(_gachaTen != null) {
				_numUseTen.UpdateNumber("" + _gachaTen.price, dd_Number.NumberColor.BASECOLOR);
				_numUseTen.UpdateDepth(35);
				_buttonGachaTen.SetActive(true);
			}
			else {
				_buttonGachaTen.SetActive(false);
			}

			// 所持ダイヤ表示
			int num = DATAPOOL.root.pc.real_money_point;
			_numCrystal.UpdateNumber(num.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numCrystal.UpdateDepth(35);

			// テクスチャ
			VGAssetBundleOnDemandLoader.GetTextureLoader("banner_" + _gachaList[0].gra_id[0].ToString (), (texture)=>{
				if(texture == null) {
					Debug.LogWarning("banner_" + _gachaList[0].gra_id[0].ToString () + " notFound.");
					return;
				}
				_texture.mainTexture = texture();
			});
		}

		/// <summary>
		/// ガチャリストを取得.
		/// </summary>
		/// <returns>ガチャリスト.</returns>
		public gacha_t GetGachaListByIndex(int index) {
			return _gachaList[index];
		}

		/// <summary>
		/// ガチャ1回リストを取得.
		/// </summary>
		/// <returns>ガチャ1回リスト.</returns>
		public gacha_t GetGachaOne() {
			return _gachaOne;
		}

		/// <summary>
		/// ガチャ10回リストを取得.
		/// </summary>
		/// <returns>ガチャ10回リスト.</returns>
		public gacha_t GetGachaTen() {
			return _gachaTen;
		}
	}
}
