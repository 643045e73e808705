using UnityEngine;
using staticdata;

namespace EVVELIA
{
	/// <summary>
	/// Box summon plate: the one and ten draws of the selected group, the crystals held, the term
	/// and what is left in the box. Tapping a special prize opens its character detail.
	/// </summary>
	public class SetSummonPlate : MonoBehaviour {
		private const string _BUTTON_SPECIAL = "Button_Special_";

		public UITexture _texture;

		public GameObject _buttonGachaOne;
		public GameObject _buttonGachaTen;

		/// <summary> Crystals held.</summary>
		public dd_Number _numCrystal;

		/// <summary> Price of the one and ten draws.</summary>
		public dd_Number _numUseOne;
		public dd_Number _numUseTen;

		public dd_Number _numTerm;

		/// <summary> Prizes left in the box / its size.</summary>
		public dd_Number _numBoxRest;
		public dd_Number _numBoxMax;

		/// <summary> Rest of each special prize, in the order of special_ids.</summary>
		public dd_Number[] _numSpecialRest;

		private gacha_t[] _gachaList;
		private gacha_t _gachaOne;
		private gacha_t _gachaTen;
		private box_gacha_t _box;

		public void Initialize() {
			_gachaList = dd_DataCommon.root._selectGachaList;
			_box = dd_DataCommon.root._selectGachaBox;
			_gachaOne = null;
			_gachaTen = null;
			// Like the step-up plate: a last-two-digit value of 10 or more is the ten draw, the
			// rest is the single draw; the last match of each wins.
			for(int i = 0; i < _gachaList.Length; ++i) {
				if(_gachaList[i].ID % 100 >= 10) {
					_gachaTen = _gachaList[i];
				}
				else {
					_gachaOne = _gachaList[i];
				}
			}

			SetPrice(_gachaOne, _buttonGachaOne, _numUseOne);
			SetPrice(_gachaTen, _buttonGachaTen, _numUseTen);

			int num = DATAPOOL.root.pc.real_money_point;
			_numCrystal.UpdateNumber(num.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numCrystal.UpdateDepth(35);

			UpdateBox();

			VGAssetBundleOnDemandLoader.GetTextureLoader("banner_" + _gachaList[0].gra_id[0].ToString (), (texture)=>{
				if(texture == null) {
					Debug.LogWarning("banner_" + _gachaList[0].gra_id[0].ToString () + " notFound.");
					return;
				}
				_texture.mainTexture = texture();
			});

			_numTerm.UpdateNumber(dd_TextFunction.GetTerm(_gachaList[0].begin, _gachaList[0].end), dd_Number.NumberColor.BASECOLOR);
			_numTerm.UpdateDepth(15);
		}

		/// <summary>
		/// Taps on the plate itself: a special prize opens its character detail.
		/// </summary>
		public void ButtonClicked(string btnname) {
			if(!btnname.StartsWith(_BUTTON_SPECIAL) || _box == null || _box.special_ids == null) {
				return;
			}
			int index = int.Parse(btnname.Substring(_BUTTON_SPECIAL.Length));
			if(index < 0 || index >= _box.special_ids.Length) {
				return;
			}
			staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(_box.special_ids[index]);
			if(sdChara == null) {
				return;
			}
			RootController.root.soundController.PlaySE(CommonSound.Action.BUTTON, false, 1.0f);
			DataCharacter.root._sdChara = sdChara;
			DataCharacter.root._detailType = CharacterDetailScreen._TYPE_BOOK;
			DataCharacter.root.SetCharacterDetailList(0, new staticdata.chara[]{ sdChara });
			RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
		}

		public gacha_t GetGachaListByIndex(int index) {
			return _gachaList[index];
		}

		public gacha_t GetGachaOne() {
			return _gachaOne;
		}

		public gacha_t GetGachaTen() {
			return _gachaTen;
		}

		private void SetPrice(gacha_t gacha, GameObject button, dd_Number number) {
			if(gacha == null) {
				button.SetActive(false);
				return;
			}
			number.UpdateNumber("" + gacha.price, dd_Number.NumberColor.BASECOLOR);
			number.UpdateDepth(35);
			button.SetActive(true);
		}

		/// <summary>
		/// Remaining prizes: the rarity counts make up the box; each special prize shows its own rest.
		/// </summary>
		private void UpdateBox() {
			if(_box == null) {
				return;
			}
			int rest = 0;
			int max = 0;
			for(int i = 0; _box.rarity_rest != null && i < _box.rarity_rest.Length; i++) {
				rest += _box.rarity_rest[i];
				max += _box.rarity_nums[i];
			}
			_numBoxRest.UpdateNumber(rest.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numBoxRest.UpdateDepth(35);
			_numBoxMax.UpdateNumber("/" + max.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numBoxMax.UpdateDepth(35);

			for(int i = 0; _numSpecialRest != null && i < _numSpecialRest.Length; i++) {
				bool exists = _box.special_rest != null && i < _box.special_rest.Length;
				_numSpecialRest[i].gameObject.SetActive(exists);
				if(exists) {
					_numSpecialRest[i].UpdateNumber(_box.special_rest[i] + "/" + _box.special_nums[i], dd_Number.NumberColor.BASECOLOR);
					_numSpecialRest[i].UpdateDepth(35);
				}
			}
		}
	}
}
