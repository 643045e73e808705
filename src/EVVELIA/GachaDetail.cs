/*
 * Fills a gacha detail panel from one gacha group passed to Initialize, which sorts the group's
 * entries into single-draw and ten-draw slots and then runs each setup step in a fixed order. The
 * setup steps read the shared private fields Initialize fills. Each step returns early when its UI
 * references are unassigned or its data is null, so one prefab can serve several gacha types.
 * SetItemNum must run before SetGachaButton, because the button check compares prices against the
 * owned count it stores.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// ガチャ詳細のコンポーネントクラス.
	/// </summary>
	public class GachaDetail : MonoBehaviour
	{
		// ガチャのType
		private const int _GACHA_TYPE_FRIEND = 0;
		private const int _GACHA_TYPE_BREAKER = 1;
		private const int _GACHA_TYPE_ARENA = 3;
		private const int _GACHA_TYPE_SNS = 4;
		private const int _GACHA_TYPE_BOX = 5;
		private const int _GACHA_TYPE_STEP_UP = 6;
		
		// ガチャ詳細開始日終了日NGUIオブジェクト
		public dd_Number _numterm;					/**< dd_Numberコンポーネント */
		
		// ガチャ詳細ボタンNGUIオブジェクト
		public GameObject _gobuttondetail;			/**< 「詳細」ボタン */
		
		// 所持アイテム数NGUIオブジェクト
		public dd_Number _numitemnum;				/**< dd_Numberコンポーネント */
		
		//ガチャを引くボタンNGUIオブジェクト
		public GameObject _gobutton1;				/**< 「１回引く」ボタン */
		public dd_Number _numbutton1;				/**< dd_Numberコンポーネント */
		public GameObject _gobutton10;				/**< 「１０回引く」ボタン */
		public dd_Number _numbutton10;				/**< dd_Numberコンポーネント */
		
		// リセットボタンNGUIオブジェクト
		public GameObject _gobuttonreset;			/**< 「リセット」ボタン */
		
		// 警告文NGUIオブジェクト
		public UILabel _labelwarning1;				/**< "10連ガチャの払出はおやめください。"の文字列 */
		public UILabel _labelwarning2;				/**< "馬主様に相応しくない払出です。"の文字列*/
		
		// ロスリーダープレート
		public GameObject _prefabloss;
		
		// ブレーカーズ入手確率プレート
		public GameObject _prefabbreakers;

		// ロスリーダーの親Gameobject
		public GameObject _parentloss;				/**< ロスリーダープレートをAddChildするGameObject */

		// ブレーカーズ入手確率プレートの親Gameobject
		public GameObject _parentbreakers;			/**< ブレーカーズ入手確率プレートをAddChildするGameObject */
		
		// ステップアップガチャの詳細ウインドウ内NGUIオブジェクト
		public UISprite _spstep;
		public UISprite _spdetail;
		public UILabel _labeldetail;
		
		// 闘技場ガチャの詳細ウインドウ内NGUIオブジェクト
		public UITexture _textureitem;
		public UITexture _texturebutton1;
		public UITexture _texturebutton10;
		public UILabel _labelitemname;
		
		// SNSガチャの詳細ウインドウ内NGUIオブジェクト
		public UIButton _buttonsns;
		
		private gacha_t[] _gachalist;					/**< ガチャ詳細の構造体(1回10回を一つの構造体に) */
		private gacha_t _gacha1;						/**< 1回引くガチャの構造体 */
		private gacha_t _gacha10;					/**< 10回引くガチャの構造体 */
		private box_gacha_t _gachabox;
		private stepup_t _gachastepup;				/**< ステップアップガチャの構造体 */
		private int _gachatype;						/**< ガチャのType */
		private int _gachaitemnum;					/**< 所持アイテム数 */
		/// <summary>
		/// Stays -1 until Initialize runs with a non-empty list, after which it holds the group of
		/// the last entry visited.
		/// </summary>
		private int _gachagroup = -1;						/**< ガチャのGroup */
		
		/// <summary>
		/// コンストラクタ(なし).
		/// </summary>
		public GachaDetail()
		{
		}
		
		/// <summary>
		/// ガチャ詳細の初期設定関数.
		/// </summary>
		/// <param name='gachainfo'>ガチャ詳細の構造体(1回10回を一つの構造体に)</param>
		public void Initialize(gacha_group_t gachainfo)
		{
			_gachalist = gachainfo.list;
			// On a null or empty list nothing else is set, so type, entries and every widget keep
			// their previous or default state.
			if(_gachalist == null || _gachalist.Length == 0){
				return;
			}
			_gachatype = gachainfo.type;
			
			// 詳細情報に渡ってきているガチャ情報から、1回10回のデータがどっちに属しているかの判定だけして詳細情報に渡す
			for(int cnt=0;cnt<_gachalist.Length;cnt++){
				_gachagroup = _gachalist[cnt].group;
				// ID 1210 gives 10 here and goes to the ten-draw slot; ID 1201 gives 1 below and
				// goes to the single slot; ID 1202 matches neither and is dropped. A later
				// matching entry overwrites an earlier one.
				if(_gachalist[cnt].ID%100 >= 10){
					_gacha10 = _gachalist[cnt];
				}else if(_gachalist[cnt].ID%10 == 1){
					_gacha1 = _gachalist[cnt];
				}else{
				}
			}
			
			_gachabox = gachainfo.box;
			_gachastepup = gachainfo.stepup;
			
			SetTerm();
			// Must precede the two SetGachaButton calls, which read the owned count this stores.
			SetItemNum();
			SetGachaButton(_gobutton1,_numbutton1,_gacha1);
			SetGachaButton(_gobutton10,_numbutton10,_gacha10);
			SetBoxGacha();
			SetStepUp();
			SetArena();
			SetDetail();
			SetDetailButton();
			SetSNSButton();
		}
		
		/// <summary>
		/// ガチャ詳細の初期設定関数.
		/// </summary>
		private void SetTerm()
		{
			if(_numterm == null){
				return;
			}
			
			// Only the first entry's begin and end are shown, as one "begin-end" string.
			string termtext = dd_TextFunction.GetDate(_gachalist[0].begin);
			termtext = termtext+"-"+dd_TextFunction.GetDate(_gachalist[0].end);
			_numterm.UpdateNumber( termtext,dd_Number.NumberColor.BASECOLOR,false );
			_numterm.UpdateDepth(15);
			
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// ガチャ詳細を引くときに足りているか足りていないかを判定したい時に使う「所持アイテム数」の設定
		/// </remarks>
		private void SetItemNum()
		{
			// When this widget is unassigned the owned count is not refreshed and keeps its
			// earlier value, starting at 0, which SetGachaButton still compares against prices.
			if(_numitemnum == null){
				return;
			}
			
			_gachaitemnum = 0;
			// The SNS type has no case here, so its count stays 0.
			switch(_gachatype){
				// 　ブレーカーズ
				case _GACHA_TYPE_BREAKER:
				case _GACHA_TYPE_BOX:
				case _GACHA_TYPE_STEP_UP:
					_gachaitemnum = DATAPOOL.root.pc.real_money_point;
					break;
				// フレンドガチャ
				case _GACHA_TYPE_FRIEND:
					_gachaitemnum = DATAPOOL.root.pc.friendship_point;
					break;
				// 闘技場ガチャ
				case _GACHA_TYPE_ARENA:
					gacha_t activegacha = this.GetActiveGacha();
					if(activegacha == null){
						// Returning here skips updating the displayed count.
						return;	
					}
					// The arena count is the owned quantity of the item the active entry consumes;
					// an unknown item leaves it at 0.
					dd_DataPool.ItemData item = dd_DataPool.root.GetItemData(activegacha.use_item);
					if(item != null){
						_gachaitemnum = item.num;	
					}
					break;
			}
			
			_numitemnum.UpdateNumber(_gachaitemnum.ToString(),dd_Number.NumberColor.BASECOLOR,false);
			_numitemnum.UpdateDepth(35);
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// 「ガチャを引く」ボタンの初期設定関数
		/// 1回10回ガチャでそれぞれ個別でデータを持っている = 　setGachaButtonを2回呼び出す
		/// </remarks>
		private void SetGachaButton(GameObject gobutton,dd_Number ddnum,gacha_t gachadata)
		{
			if(gobutton == null){
				return;
			}
			
			if(ddnum == null){
				return;	
			}
			
			// A missing entry hides the button instead, e.g. a group with only a single-draw entry
			// hides the ten-draw button.
			if(gachadata == null){
				gobutton.SetActive(false);
				return;
			}
			
			// 値設定
			gobutton.name = "Button_Gacha_"+gachadata.ID;
			ddnum.UpdateNumber(""+gachadata.price,dd_Number.NumberColor.BASECOLOR,false);
			ddnum.UpdateDepth(35);
			
			// 所持アイテムとガチャの消費アイテムの比較　足りてなければ押下できないようにする
			switch(_gachatype){
				// フレンドガチャ
				case _GACHA_TYPE_FRIEND:
				// 闘技場ガチャ
				case _GACHA_TYPE_ARENA:
					// With 50 owned and a price of 100 the button is disabled; it is never
					// re-enabled here, and other types skip this check.
					if(_gachaitemnum < gachadata.price){
						gobutton.GetComponent<UIButton>().isEnabled = false;
					}
					break;
			}
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// ブレーカーズガチャ（スカウトタイムガチャ）用の情報(ロスリーダーとブレーカーズの確率)の設定
		/// </remarks>
		private void SetBoxGacha()
		{
			if(_parentloss == null){
				return;	
			}
			if(_parentbreakers == null){
				return;	
			}
			
			if(_gachabox == null){
				return;
			}
			
			// special_ids, special_rest and special_nums are read with the same index, so each
			// must be at least as long as special_ids.
			int lossnum = _gachabox.special_ids.Length;
			for(int cnt=0;cnt<lossnum;cnt++){
				GameObject lossplate = NGUITools.AddChild(_parentloss,_prefabloss);
				NGUITools.SetLayer(lossplate,_parentloss.layer);
				LossLeaderPlate lossplates = lossplate.GetComponent<LossLeaderPlate>();
				staticdata.chara sd = dd_DataPool.root.GetSDCharaData(_gachabox.special_ids[cnt]);
				lossplates.Initialize(sd);
				lossplates.SetRestNum( _gachabox.special_rest[cnt] , _gachabox.special_nums[cnt] );
				lossplates.GetCharaIconGameObject().name = "Button_Character_"+_gachabox.special_ids[cnt];
			}
			
			int breakersnum = _gachabox.rarity_nums.Length;
			// Walks from the last index down, so with five rarity counts the rarity-5 plate is
			// added first; the rarity passed is the index plus one, and rarities with a count of 0
			// get no plate.
			for( int cnt = breakersnum - 1 ; cnt >= 0 ; --cnt ){
				if( _gachabox.rarity_nums[cnt] == 0 ){
					continue;
				}
				
				GameObject breakersplate = NGUITools.AddChild(_parentbreakers,_prefabbreakers);
				NGUITools.SetLayer(breakersplate,_parentbreakers.layer);
				BreakersNumPlate breakerplates = breakersplate.GetComponent<BreakersNumPlate>();
				breakerplates.Initialize( cnt + 1 , _gachabox.rarity_rest[cnt] , _gachabox.rarity_nums[cnt] );
			}
			
			// 警告文の初期化
			if(_labelwarning1 != null && _labelwarning2 != null){
				// Both warnings are cleared only when both labels are assigned.
				_labelwarning1.text = string.Empty;
				_labelwarning2.text = string.Empty;
			}
			
			GameObject resetbutton = _gobuttonreset;
			// The reset button is named only when it is assigned and a ten-draw entry exists.
			if(resetbutton != null && this._gacha10 != null){
				resetbutton.name = "Button_Reset_"+this._gacha10.ID;
			}
			
			
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// ステップアップガチャ用の情報(ガチャの進捗とか)の設定.
		/// </remarks>
		private void SetStepUp()
		{
			if(_gachastepup == null){
				return;	
			}
			if(_spstep == null){
				return;	
			}
			if(_spdetail == null){
				return;
			}
			
			int stepcount = _gachastepup.current_step;
			// current_step counts from 0, so step 0 selects sprites ending in 1.
			_spstep.spriteName = "gacha_step_up_count_"+(stepcount+1).ToString();
			_spdetail.spriteName = "gacha_step_up_set_"+(stepcount+1).ToString();
			
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// 闘技場ガチャ用の情報(ガチャを引くために消費するアイテムのアイコンと名前)の設定.
		/// </remarks>
		private void SetArena()
		{
			
			// All four widgets are required; if any is unassigned no arena data is shown.
			if(_textureitem == null){
				return;
			}
			if(_labelitemname == null){
				return;
			}
			if(_texturebutton1 == null){
				return;
			}
			if(_texturebutton10 == null){
				return;
			}
			
			gacha_t activegacha = this.GetActiveGacha();
			if(activegacha == null){
				return;	
			}
			dd_DataPool.ItemData item = dd_DataPool.root.GetItemData(activegacha.use_item);
			// An unknown item blanks the name but leaves the textures as they were.
			if(item == null){
				_labelitemname.text = string.Empty;
				return;
			}
			_labelitemname.text = item.sd.name;
			// The consumed item's icon is loaded the same way for the item display and both draw
			// buttons.
			_textureitem.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()( item.sd.gra_id, "icon" );
			_texturebutton1.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()( item.sd.gra_id, "icon" );
			_texturebutton10.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()( item.sd.gra_id, "icon" );
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// 詳細項目用の情報(補足説明とか)の設定.
		/// </remarks>
		private void SetDetail()
		{
			if(_labeldetail == null){
				return;
			}
			
			// 補足説明の設定
			switch(_gachatype){
				// フレンドガチャ
				case _GACHA_TYPE_FRIEND:
					break;
				// ブレーカーズガチャ
				case _GACHA_TYPE_BREAKER:
					break;
				// スカウトガチャ
				case _GACHA_TYPE_BOX:
					break;
				// ステップアップガチャ
				case _GACHA_TYPE_STEP_UP:
					// stepup_tから説明文言を拾ってくる
					if(_gachastepup == null){
						// Returning here leaves the label's previous text in place.
						return;	
					}
					_labeldetail.text = _gachastepup.message;
					break;
				// 闘技場ガチャ
				case _GACHA_TYPE_ARENA:
					break;
				// SNSガチャ
				case _GACHA_TYPE_SNS:
					// SNS gachas show a fixed client text entry, and keep the old text when that
					// entry is absent.
					staticdata.clientText st = dd_DataPool.root.GetSDClientTextData(198);
					if(st!=null){
						_labeldetail.text = st.message;
					}
					break;
			}
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// 「詳細」ボタンの設定.
		/// </remarks>
		private void SetDetailButton()
		{
			//詳細ボタン
			if(_gobuttondetail == null){
				return;
			}
			// ガチャの種類に応じた名前を付ける
			_gobuttondetail.name = "Button_Detail_"+_gachatype;
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// 「SNSガチャを引く」ボタンの設定.
		/// </remarks>
		public void SetSNSButton()
		{
			if(_buttonsns == null){
				return;	
			}
			// Enabled only when the stored SNS flag is exactly 1; any other value disables the
			// button. Being public, it can be called again to refresh the button after Initialize.
			_buttonsns.isEnabled = ( LocalStore.SNSGacha == 1 );
		}
		
		/// <summary>
		/// ガチャ詳細の設定関数.
		/// </summary>
		/// <remarks>
		/// アクティブなガチャ（０のデータが入ってない方）を活性化するために使う
		/// </remarks>
		private gacha_t GetActiveGacha()
		{
			// Prefers the single-draw entry and falls back to the ten-draw entry, which may also
			// be null.
			if(_gacha1 != null){
				return _gacha1;
			}else{
				return _gacha10;
			}
		}
		
	}
}
