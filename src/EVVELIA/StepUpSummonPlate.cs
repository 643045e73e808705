/*
 * Fills a step-up summon plate from the selected gacha list and its current step. The ten-pull
 * entry is found by ID, and its price and button are shown only if one exists. The plate also
 * shows the held currency, loads the banner of the first list entry asynchronously, and chooses
 * the step count and detail sprites by current_step. It then shows the step message and the first
 * entry's start and end dates, and the getters return the data that Initialize stored.
 */
using UnityEngine;
using EVVELIA;
using staticdata;

namespace EVVELIA
{
	/// <summary>
	/// おためし召喚プレート.
	/// </summary>
	public class StepUpSummonPlate : MonoBehaviour {
		/// <summary>
		/// ガチャ背景画像.
		/// </summary>
		public UITexture _texture;

		/// <summary>
		/// ガチャ10回ボタン.
		/// </summary>
		public GameObject _buttonGachaTen;

		/// <summary>
		/// ダイアモンド数.
		/// </summary>
		public dd_Number _numCrystal;

		/// <summary>
		/// 使用量10.
		/// </summary>
		public dd_Number _numUseTen;

		/// <summary>
		/// ガチャリスト.
		/// </summary>
		private gacha_t[] _gachaList;

		/// <summary>
		/// ガチャ10回リスト.(ptIDが形成されていなかったので余計な処理が入っています.)
		/// </summary>
		private gacha_t _gachaTen;

		/// <summary>
		/// ステップ.
		/// </summary>
		private stepup_t _step;

		/// <summary>
		/// ステップスプライト.
		/// </summary>
		public UISprite _spriteStepCount;

		/// <summary>
		/// ステップ説明スプライト.
		/// </summary>
		public UISprite _spriteStepDetail;

		/// <summary>
		/// 説明ラベル.
		/// </summary>
		public UILabel _labelDetail;

		/// <summary>
		/// 期間.
		/// </summary>
		public dd_Number _numTerm;

		/// <summary>
		/// Both tables have three entries, so current_step must be 0, 1 or 2, or the lookup throws
		/// IndexOutOfRangeException.
		/// </summary>
		private string[] _SPRITE_NAME_STEP_COUNT = new string[]{"gacha_step_up_count_1","gacha_step_up_count_2","gacha_step_up_count_3"};
		private string[] _SPRITE_NAME_STEP_DETAIL = new string[]{"gacha_step_up_set_1","gacha_step_up_set_2","gacha_step_up_set_3"};

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize() {
			// データを取得
			_gachaList = dd_DataCommon.root._selectGachaList;
			_gachaTen = null;
			for(int i = 0; i < _gachaList.Length; ++i) {
				// ガチャ10回
				if(_gachaList[i].ID % 100 >= 10) {
					_gachaTen = _gachaList[i];
				}
				// ガチャ(ptIDが形成されていなかったので余計な処理が入っています.)
				else {
				}
			}

			// ダイヤの有無で設定を制御
			if(_gachaTen != null) {
				// The price is turned into a string by concatenating with an empty string.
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
				// A null loader result is only logged, and the texture is left unchanged.
				if(texture == null) {
					Debug.LogWarning("banner_" + _gachaList[0].gra_id[0].ToString () + " notFound.");
					return;
				}
				// texture is a getter, and calling it yields the loaded Texture2D.
				_texture.mainTexture = texture();
			});

			// ステップ
			_step = dd_DataCommon.root._selectGachaStep;

			// スプライト
			_spriteStepCount.spriteName = _SPRITE_NAME_STEP_COUNT[_step.current_step];
			_spriteStepDetail.spriteName = _SPRITE_NAME_STEP_DETAIL[_step.current_step];

			// メッセージ
			_labelDetail.text = _step.message;

			// 期限
			string startDate = dd_TextFunction.GetDate(_gachaList[0].begin);
			// The term comes from the first entry, so the list must not be empty.
			string endDate = dd_TextFunction.GetDate(_gachaList[0].end);
			_numTerm.UpdateNumber(startDate + " - " + endDate, dd_Number.NumberColor.BASECOLOR);
			_numTerm.UpdateDepth(15);
		}

		/// <summary>
		/// ガチャリストを取得(ptIDが形成されていなかったので余計な処理が入っています.)
		/// </summary>
		/// <returns>ガチャリスト.</returns>
		public gacha_t GetGachaListByIndex(int index) {
			// No range check; an index outside the list throws.
			return _gachaList[index];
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
