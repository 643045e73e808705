/*
 * Drives a lighter character cell that shows only the portrait, rarity, awakening pips and level
 * number. Initialize must run first to cache the texture and number components. SetCharaData
 * either builds a blank chara_t around the given static data, or looks up the static data from
 * chara_t.chara_id.
 */
using UnityEngine;


namespace EVVELIA
{
	// 簡易版
	public class dd_CharacterSimple : MonoBehaviour
	{
		public const int _MAX_AWAKE = 3;
		
		private const int _LEVEL_DEPTH = 15;
		
		public GameObject[] _goAwakes;
		public GameObject _goLevel;
		public GameObject _goRarity;

		public GameObject _goChara;
		
		UITexture _textureChara;
		dd_Number _numLevel;
		staticdata.chara _sdChara;
		chara_t _chara;
		
		public void Initialize ()
		{	
			_textureChara = _goChara.GetComponent<UITexture>();
			_numLevel = _goLevel.transform.Find("Numbers_Level").GetComponent<dd_Number>();
			_numLevel.UpdateNumber("0", dd_Number.NumberColor.WHITE, false);
			_numLevel.UpdateDepth(_LEVEL_DEPTH);
		}


		public void SetCharaData (staticdata.chara sdChara)
		{
			_chara = new chara_t();
			_chara.exp = 0;
			_chara.fav = 0;
			_sdChara = sdChara;
			VGAssetBundleOnDemandLoader.GetTextureLoader("battle_chara_S" + _sdChara.gra_id, texture => {
				if(texture == null){
					Debug.LogWarning("battle_chara_S" + _sdChara.gra_id + " notFound.");
					return;
				}
				_textureChara.mainTexture = texture();
			});
		    _goRarity.SetActive(true);
			_goLevel.SetActive(true);
			_goChara.SetActive(true);
			SetRarity(_sdChara.rarity);
			SetAwake(_chara.awake, _sdChara.awake_limit);

			// Shows the stored level as is, with no exp conversion or max-level colouring as in
			// dd_Character.
			SetLevel(_chara.level);
		}
		
		public void SetCharaData (chara_t chara)
		{
			_chara = chara;
			// Static data is looked up by chara_id rather than passed in.
			_sdChara = dd_DataPool.root.GetSDCharaData(_chara.chara_id);
			VGAssetBundleOnDemandLoader.GetTextureLoader("battle_chara_S" + _sdChara.gra_id, texture => {
				if(texture == null){
					Debug.LogWarning("battle_chara_S" + _sdChara.gra_id + " notFound.");
					return;
				}
				_textureChara.mainTexture = texture();
			});
		    _goRarity.SetActive(true);
			_goLevel.SetActive(true);
			_goChara.SetActive(true);
			SetRarity(_sdChara.rarity);
			SetAwake(_chara.awake, _sdChara.awake_limit);

			SetLevel(_chara.level);
		
			
		}
		
		private void SetRarity (int rarity)
		{
			string spriteName = "icon_rarity_star_0";
			_goRarity.GetComponent<UISprite>().spriteName = spriteName + rarity.ToString();
		}
		private void SetAwake (int awake, int maxAwake)
		{
			string awakeName = "icon_awakening";
			string sitajiName = "icon_awakening_sitaji";
			awake--;
			maxAwake--;
			// Same rule as dd_Character: maxAwake sets how many of the three pips show and awake
			// how many are lit, e.g. 1 and 2 give one lit pip, one unlit pip and one hidden pip.
			for (int i = 0; i < _MAX_AWAKE; ++i) {
				if (i <= maxAwake) {
					_goAwakes[i].SetActive(true);
					if (i <= awake) {
						_goAwakes[i].GetComponent<UISprite>().spriteName = awakeName;
					} else {
						_goAwakes[i].GetComponent<UISprite>().spriteName = sitajiName;
					}
				} else {
					_goAwakes[i].SetActive(false);
				}
			}
		}
		
		public void SetLevel (int level)
		{
			_numLevel.UpdateNumber(level.ToString(), dd_Number.NumberColor.WHITE, false);
			_numLevel.UpdateDepth(_LEVEL_DEPTH);
		}

		public staticdata.chara GetSDChara ()
		{
			return _sdChara;
		}
		
		public chara_t GetCharaData ()
		{
			return _chara;
		}
		

		
	}
}
