/*
 * Answers game-state questions for the UI and game logic by reading the shared DATAPOOL.root
 * store: the player's characters, items, weapons, decks, missions, friends and arena data, and the
 * static tables keyed by ID. Most methods are independent lookups, either a keyed TryGetValue or a
 * linear scan that returns the first match. A few derive values: levels and level progress from
 * the cumulative exp tables, mix times scaled by a building's rate, crystal counts from seconds,
 * and bits from a hex flag string. String-ID overloads strip a two-character prefix and delegate
 * to the int versions. Tutorial and time checks also read RootController.root, and the pool must
 * be loaded before calls, since many lookups dereference their tables without null checks.
 */
using UnityEngine;
using System.Collections.Generic;
using CONSTPARAM;

/// <summary>
/// データプール
/// </summary>
namespace EVVELIA
{
	/// <summary>
	/// Holds no instance fields, only constants. Every query reads DATAPOOL.root (and, for tutorial
	/// and time checks, RootController.root) at call time, so each result reflects whatever the
	/// pool held when it was asked.
	/// </summary>
	public class dd_DataPool {
	#region 定数
		public const int _PARYT_MAX = 9;
		public const int _FRIEND_POS = 5;
		/// <summary>
		/// Upper bound used by GetCharaMaxLevel: any computed level cap above 99 is clamped down to
		/// this value.
		/// </summary>
		public const int _FRAME_MAX = 99;
	#endregion

		/// <summary>
		/// Town building types.
		/// </summary>
		public enum TOWN_BUILD_TYPE
		{
			/// <summary>
			/// Each member takes its number from the matching DEF_building_type member, so casting
			/// a TOWN_BUILD_TYPE to int gives the same value as that DEF_building_type member.
			/// </summary>
			dungeon		= DEF_building_type.dungeon,
			arena		= DEF_building_type.arena,
			stock		= DEF_building_type.warehouse,
			medicine	= DEF_building_type.herbalist,
			dormitory	= DEF_building_type.barracks,
			bar			= DEF_building_type.canteen,
			accessory	= DEF_building_type.goldsmith,
			forge		= DEF_building_type.blacksmith,
			refinegold	= DEF_building_type.alchemist,
			weapon		= DEF_building_type.Armory,
			gacha		= DEF_building_type.gacha,
		}
		
	#region Singleton
		/// <summary>
		/// 自分自身
		/// </summary>
		public static readonly dd_DataPool root = new dd_DataPool();
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public dd_DataPool()   {
		}
	#endregion

		#region キャラDataプール処理
		/// <summary>
		/// キャラクタ削除
		/// </summary>
		public void CharaDelete(int[] charaIDList)
		{
			// Removes each listed ID from the shared character store, one by one in array order.
			// Only the store entry is touched here; decks and equipment that still reference the
			// ID are left as they are.
			for(int cnt = 0; cnt < charaIDList.Length; cnt ++)
			{
				DATAPOOL.root.chara.Remove(charaIDList[cnt]);
			}
		}
		/// <summary>
		/// プレイヤーのキャラを全て取得する
		/// </summary>
		/// <returns></returns>
		public chara_t[] GetCharacterList(bool includeguest = false){
		
			// With includeguest true, this full array is returned unchanged. Otherwise it is
			// filtered below into a new list.
			chara_t[] allList = DATAPOOL.root.chara.ToArray( );
			
			//ゲストもすべて含める
			if ( includeguest ){
				return allList;
			}
			
			//ゲストキャラを除外する
			List< chara_t > myCharaList = new List<chara_t>();
			for(int cnt = 0; cnt < allList.Length; cnt ++)
			{
				// Any non-zero immutable marks an entry as a guest and excludes it; only zero
				// passes. For example, 5 characters of which 2 have immutable 1 yield an array of
				// 3.
				if(allList[cnt].immutable != 0)
				{
					continue;
				}
				myCharaList.Add(allList[cnt]);
			}
			
			return myCharaList.ToArray();
		}
		
		/// <summary>
		/// 持っているキャラの数を返す
		/// </summary>
		/// <returns>The character list length.</returns>
		public int GetCharacterListLength(bool includeguest = false ){
			// Builds the filtered array on every call just to read its length, so the count
			// follows exactly the same guest rule as GetCharacterList.
			var list = GetCharacterList( includeguest );
			int num = list.Length;
			return num;
		}
		
		/// <summary>
		/// Flat stat bundle returned by GetCharaParam. Every field defaults to 0, and GetCharaParam
		/// leaves _mag and _res at that default.
		/// </summary>
		public class CharaParam
		{
			public int _hp = 0;
			public int _atk = 0;
			public int _def = 0;
			public int _mag = 0;
			public int _res = 0;
			public int _spd = 0;
			public int _attribution = 0;
		}
		public CharaParam GetCharaParam(int charaID)
		{
			// Precondition: charaID must exist in the pool, and its chara_id must exist in the
			// static table, because both results are dereferenced without a null check.
			chara_t chara = GetCharaData(charaID);
			
			staticdata.chara sd_chara = GetSDCharaData(chara.chara_id);
			// Stats come from the owned chara_t; only the attribute comes from the static row.
			return new CharaParam(){
				_attribution = sd_chara.attribute,
				_hp = chara.hp,
				_atk = chara.atk,
				_def = chara.def,
				_spd = chara.spd,
			};
			
		}
		/// <summary>
		/// 指定キャラクタのキャラDataを取得
		/// </summary>
		public chara_t GetCharaData(int charaID)
		{
			// The result is whatever TryGetValue writes to the out value. GetSDCharaDataToCharaID
			// treats null as "not owned".
			chara_t chara = null;
			DATAPOOL.root.chara.TryGetValue(charaID, out chara );
			return chara;
		}
		/// <summary>
		/// 生成する際に使用する最大能力を持つchara_tを作成する
		/// </summary>
		/// <returns></returns>
		public chara_t GetMaxCharaData(staticdata.chara sdchara){
			// Builds a new chara_t at the static row's ceilings: full awakening, max stats and
			// max_lvlimit. Exp is looked up so that level and exp agree; for example, max_lvlimit
			// 50 gives the exp of the expchara row with ID 50, or 0 if that row is absent.
			return new chara_t(){
				chara_id = sdchara.ID,
				awake = sdchara.awake_limit,
				atk = sdchara.max_atk,
				def = sdchara.max_def,
				spd = sdchara.max_spd,
				hp = sdchara.max_hp,
				level = sdchara.max_lvlimit,
				exp = GetCharaLevelToExp(sdchara.max_lvlimit)
			};
		}
		
		
		/// <summary>
		/// 生成する際に使用する最小能力を持つchara_tを作成する
		/// </summary>
		/// <returns></returns>
		public chara_t GetMinCharaData(staticdata.chara sdchara){
			// Counterpart of GetMaxCharaData at the starting point: no awakening, the default
			// stats, level 1 and exp 0.
			chara_t chara = new chara_t();
			chara.chara_id = sdchara.ID;
			chara.awake = 0;
			chara.atk = sdchara.def_atk;
			chara.def = sdchara.def_def;
			chara.spd = sdchara.def_spd;
			chara.hp = sdchara.def_hp;
			chara.level = 1;
			chara.exp = 0;
			
			return chara;
		}
	#endregion

	#region  SDキャラ情報
		/// <summary>
		/// SDキャラテーブルを取得する
		/// </summary>
		/// <returns></returns>
		public staticdata.chara GetSDCharaData(int sdCharaID){
			
			// A table that has not been loaded returns null here. GetSDEnemyData and GetSDItemData
			// have no such guard and assume their tables are loaded.
			if(DATAPOOL.root.sd_chara == null)
			{
				return null;
			}
		
			staticdata.chara sd_chara = null;
			DATAPOOL.root.sd_chara.TryGetValue(sdCharaID, out sd_chara );
			return sd_chara;
		}
		
		/// <summary>
		/// SDスキルデータを取得する
		/// </summary>
		/// <returns></returns>
		public staticdata.skill GetSDSkillData(int sdSkillID){
			staticdata.skill sdSkill = null;
			// Linear scan that returns the first row with a matching ID. A later row with the same
			// ID is never reached, and a missing ID yields null.
			foreach(staticdata.skill skillData in DATAPOOL.root.sd_skill)
			{
				if(skillData.ID == sdSkillID)
				{
					sdSkill = skillData;
					break;
				}
			}
			return sdSkill;
		}
		/// <summary>
		/// スキルエフェクトPrefabのSDデータを取得する
		/// </summary>
		/// <returns>The SD skill effect prefab data.</returns>
		/// <param name="id">Identifier.</param>
		public staticdata.SkillEffectPrefab GetSDSkillEffectPrefabData(int id){
			staticdata.SkillEffectPrefab sdSkillEffectPrefab = null;
			// Matches on effectID rather than ID. As with the other scans, the first match wins
			// and no match gives null.
			foreach(staticdata.SkillEffectPrefab skilleffectprefabData in DATAPOOL.root.sd_SkillEffectPrefab)
			{
				if(skilleffectprefabData.effectID == id)
				{
					sdSkillEffectPrefab = skilleffectprefabData;
					break;
				}
			}
			return sdSkillEffectPrefab;
		}
		
		
		/// <summary>
		/// スキルエフェクトPrefabのSDデータを全て取得する
		/// </summary>
		/// <returns>The SD skill effect prefab data.</returns>
		public staticdata.SkillEffectPrefab[] GetSDSkillEffectPrefabDataAll(){
			// Hands back the table as the pool holds it, with no filtering or sorting.
			return DATAPOOL.root.sd_SkillEffectPrefab;
		}
		
		/// <summary>
		/// SD 敵データを取得する
		/// </summary>
		/// <returns></returns>
		public staticdata.enemy GetSDEnemyData(int id){
			
			staticdata.enemy ret = null;
			// Keyed lookup with no guard for an unloaded sd_enemy table.
			DATAPOOL.root.sd_enemy.TryGetValue(id, out ret );
			return ret;
		}
		
		/// <summary>
		/// SD 補正データの取得
		/// </summary>
		/// <returns></returns>
		public staticdata.skillfix GetSDSkillFixData(int sdSkillFixDataID){
			staticdata.skillfix sdSkillFixData = null;
			// First-match linear scan over the skill-fix rows; an unknown ID returns null.
			foreach(staticdata.skillfix skill_fixData in DATAPOOL.root.sd_skillfix)
			{
				if(skill_fixData.ID == sdSkillFixDataID)
				{
					sdSkillFixData = skill_fixData;
					break;
				}
			}
			return sdSkillFixData;
		}
		
		/// <summary>
		/// キャラIDからchara_idを取得する
		/// </summary>
		public staticdata.chara GetSDCharaDataToCharaID(int charaID){
			//キャラのデータを取得する
			chara_t charaData = GetCharaData(charaID);
			// Two-step lookup: the player's charaID maps to a chara_t, and that chara_t's chara_id
			// keys the static table. A missing first step returns null here; a missing second step
			// returns null from GetSDCharaData.
			if(charaData == null)
			{
				return null;
			}
			
			staticdata.chara sd_chara = GetSDCharaData(charaData.chara_id);
			
			return sd_chara;
		}
		
	#endregion
	#region キャラの状況別の数値計算(見た目含む)
		/// <summary>
		/// キャラの最大レベルを取得する
		/// </summary>
		/// <returns>マックスレベル</returns>
		/// <param name="chara_t charaData">キャラ情報</param>
		/// <param name="staticdata.chara sdChara">サーバーから来たキャラ情報</param> 
		/// <param name="int arawkenum -1ならcharaData.awake -1の状態で取得">覚醒段階 </param> 
		public int GetCharaMaxLevel(chara_t charaData,staticdata.chara sdChara,
										int awkenum = -1)
		{
			// -1 is a sentinel meaning "use the character's current awakening count"; any other
			// value, including 0, is used as given.
			if(awkenum == -1)
			{
				awkenum = charaData.awake;
			}
			int defLimiy = sdChara.def_lvlimit;
			int upLimit = sdChara.up_lvlimit;
			
			// The cap grows linearly with awakening. For example, def_lvlimit 40 and up_lvlimit 10
			// give 40 + 10×3 = 70 at awakening 3, while awakening 7 gives 110, which the next
			// check clamps to 99.
			int maxLv = defLimiy + upLimit * awkenum;
			
			if(maxLv > _FRAME_MAX){
				maxLv = _FRAME_MAX;
			}
			
			return maxLv;
		}
		
		/// <summary>
		/// キャラのレベルから必要なExp数を計算する
		/// </summary>
		/// <returns>経験値の数</returns>
		/// <param name="int level">レベル</param>
		public int GetCharaLevelToExp(int level){
			// The expchara row IDs act as levels and their exp values as thresholds. The method
			// returns the exp of the row whose ID equals the level, and 0 when no row matches.
			staticdata.expchara[] sd_expchara = DATAPOOL.root.sd_expchara;
			
			for(int cnt = 0; cnt < sd_expchara.Length; cnt ++){
				if(sd_expchara[cnt].ID == level){
					return sd_expchara[cnt].exp;
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// キャラの必要経験値から必要な通常時レベルを計算する
		/// </summary>
		/// <returns>計算したレベル</returns>
		/// <param name="int exp">現状の経験値</param>
		/// <param name="int maxLevel">最大値の限度</param> 
		public int GetCharaExpToLevel(int exp,int maxLevel){
			// Assumes the rows are sorted by ascending exp. Take rows (1,0), (2,100), (3,250) and
			// exp 120: row 0 is skipped, row 1 (100) is not above 120 and its predecessor level 1
			// is under the cap, and row 2 (250) is above 120, so level 2 is returned.
			staticdata.expchara[] sd_expchara = DATAPOOL.root.sd_expchara;
			
			for(int cnt = 0; cnt < sd_expchara.Length; cnt ++){
				if(sd_expchara[cnt].exp > exp){
					// Exp below even the first threshold still counts as level 1.
					if(cnt == 0){
						return 1;
					}
					return sd_expchara[cnt - 1].ID;
				}else{
					if(cnt == 0){
						continue;
					}
					// The cap is checked against the level already passed. With the rows above,
					// exp 300 and maxLevel 2 return 2 once row 2 is reached, and exp at or past
					// the last row returns maxLevel after the loop.
					if(sd_expchara[cnt - 1].ID >= maxLevel){
						return maxLevel;
					}
				}
			}
			

			return maxLevel;
		}
		
		/// <summary>
		/// 今のレベルの上限と今のレベルの経験値の量を計算する
		/// </summary>
		/// <returns>自身のレベルアップに関係する本当の数値(0が上限1が経験値)</returns>
		/// <param name="int exp">現状の経験値</param>
		public int[] GetNextExpAndNowExp(int exp){
			// Element 0 is the exp span of the current level and element 1 is the progress into
			// it. Element 0 starts as the first threshold, and the table must have at least one
			// row because row 0 is read unconditionally.
			staticdata.expchara[] sd_expchara = DATAPOOL.root.sd_expchara;
			
			int[] expData = new int[2]{sd_expchara[0].exp,0};
			for(int cnt = 0; cnt < sd_expchara.Length; cnt ++){
				if(sd_expchara[cnt].exp > exp){
					if(cnt == 0){
						expData[0] = sd_expchara[cnt].exp;
						expData[1] = exp;
						return expData;
					}
					// With thresholds 0, 100 and 250 and exp 120, the result is [250-100, 120-100]
					// = [150, 20].
					expData[0] = sd_expchara[cnt].exp - sd_expchara[cnt - 1].exp;
					expData[1] = exp - sd_expchara[cnt - 1].exp;
					return expData;
				}
			}
			

			// Reached when exp is at or beyond the last threshold, which returns [first threshold,
			// 0].
			return expData;
		}
		
		
		#region レベル関係
		
		/// <summary>
		/// プレイヤーの必要経験値から必要な通常時レベルを計算する
		/// </summary>
		/// <returns>計算したレベル</returns>
		/// <param name="int exp">現状の経験値</param>
		public int GetPlayerExpToLevel(int exp){
			staticdata.expplayer[] sd_expplayer = DATAPOOL.root.sd_expplayer;
			
			// Same walk as GetCharaExpToLevel over the player table, but with no maxLevel cap
			// inside the loop. The first row above exp decides the level, and a first row that
			// already exceeds exp gives level 1.
			for(int cnt = 0; cnt < sd_expplayer.Length; cnt ++){
				if(sd_expplayer[cnt].exp > exp){
					if(cnt == 0){
						return 1;
					}
					return sd_expplayer[cnt - 1].ID;
				}
			}

			// Exp at or past the last row returns the last table level here, unlike the character
			// version, which returns maxLevel.
			return sd_expplayer.Length > 0 ? sd_expplayer[sd_expplayer.Length - 1].ID : 1;
		}
		
		
		/// <summary>
		/// プレイヤーのの上限と今のレベルの経験値の量を計算する
		/// </summary>
		/// <returns>自身のレベルアップに関係する本当の数値(0が上限1が経験値)</returns>
		/// <param name="int exp">現状の経験値</param>
		public int[] GetNextExpAndNowExpPlayer(int exp){
			staticdata.expplayer[] sd_expplayer = DATAPOOL.root.sd_expplayer;
			
			// Player version of GetNextExpAndNowExp, with the same [span, progress] layout. Exp at
			// or past the last row falls through to [first threshold, 0].
			int[] expData = new int[2] {sd_expplayer[0].exp,0};
			int num = sd_expplayer.Length;
			
			for(int cnt = 0; cnt < num; cnt ++){
				if(sd_expplayer[cnt].exp > exp){
					if(cnt == 0){
						expData[0] = sd_expplayer[0].exp;
						expData[1] = exp;
						return expData;
					}
					expData[0] = sd_expplayer[cnt].exp - sd_expplayer[cnt - 1].exp;
					expData[1] = exp - sd_expplayer[cnt - 1].exp;
					return expData;
				}
			}

			return expData;
		}
		#endregion 
	#endregion 
	#region アイテム関連
		
		/// <summary>
		/// SDのアイテム情報を取得する
		/// </summary>
		public staticdata.item GetSDItemData(int sdItemID){
			staticdata.item sdItem = null;
			// Keyed lookup with no guard for an unloaded sd_item table.
			DATAPOOL.root.sd_item.TryGetValue(sdItemID, out sdItem );
			return sdItem;
		}
		
		/// <summary>
		/// SDのアイテム情報を取得する
		/// </summary>
		public staticdata.item GetSDItemData(string sdItemID){
			// Drops the first two characters and parses the rest as the numeric ID; for example,
			// "ab12" gives 12. A string shorter than two characters makes Substring throw, and
			// non-digits make int.Parse throw FormatException.
			int id = int.Parse(sdItemID.Substring(2));
			return GetSDItemData(id);
		}
		
		
		/// <summary>
		/// SDの装備アイテム情報を取得する
		/// </summary>
		public staticdata.weapon GetSDWeaponData(int id){

			staticdata.weapon ret = null;
			DATAPOOL.root.sd_weapon.TryGetValue(id, out ret);
			return ret;
		}
		
		/// <summary>
		/// SDの装備アイテム情報を取得する
		/// </summary>
		public staticdata.weapon GetSDWeaponData(string sdWeaponID){
			// Same prefix stripping as the string overload of GetSDItemData, then a keyed weapon
			// lookup.
			int id = int.Parse(sdWeaponID.Substring(2));
			return GetSDWeaponData(id);
		}



		/// <summary>
		/// アイテムの名前を取得する
		/// </summary>
		public string GetSDItemName(int sdItemID){
			// Starts as empty so that an unknown ID yields an empty name rather than null.
			string sdItemName = string.Empty;
			staticdata.item sdItem = GetSDItemData(sdItemID);
			if(sdItem != null)
			{
				sdItemName = sdItem.name;
			}
			return sdItemName;
		}
		
		/// <summary>
		/// Pairs a static item row with the owned count read from DATAPOOL.root.item.
		/// </summary>
		public class ItemData
		{
			public staticdata.item sd = null;
			public int num = 0;
		}
		
		/// <summary>
		/// Carries an item row with a count, or a weapon_t, tagged by TYPE.
		/// </summary>
		public class KnapsackData
		{
			public int num = 0;
			public staticdata.item sdItem = null;
			public weapon_t weapon = null;
			public TYPE type;
			
			public enum TYPE{
				ITEM = 0,
				WEAPON = 1,
			}
		}
		
		
		/// <summary>
		/// ダンジョンチケットを除くすべてのアイテムを取得する
		/// </summary>
		public ItemData[] GetDungeonItemData(){
			// DATAPOOL.root.item is indexed by item ID and holds the owned count. The loop starts
			// at 1, so index 0 is never considered.
			int[] itemListNum = DATAPOOL.root.item;
			List<ItemData> result = new List<ItemData>();
			for(int cnt = 1; cnt < itemListNum.Length; cnt ++){
				staticdata.item sdItem = GetSDItemData(cnt);
				
				
				if(sdItem == null){
					continue;
				}
				
				// Rows with a type below 100 are skipped, so only types 100 and up can be
				// included.
				if(sdItem.type < 100){
					continue;
				}
				
				// Zero or negative counts are treated as not owned.
				if(itemListNum[cnt] < 1)
				{
					continue;
				}
				
				ItemData itemData = new ItemData();
				itemData.num = itemListNum[cnt];
				itemData.sd = sdItem;
				result.Add(itemData);
			}
			return result.ToArray();
		}
		
		/// <summary>
		/// 指定されたダンジョンIDのクエスト情報を取得する
		/// </summary>
		/// <returns>The dungeon data.</returns>
		/// <param name="dungeonID">Dungeon ID.</param>
		public staticdata.dungeon GetSDDungeonData(int dungeonID){
			// First-match scan by row ID; unknown IDs return null.
			staticdata.dungeon sdDungeon = null;
	
			foreach(staticdata.dungeon dungeon in DATAPOOL.root.sd_dungeon){
				if(dungeon.ID == dungeonID){
					sdDungeon = dungeon;
					break;
				}
			}
			return sdDungeon;
			
		}
		
		
		/// <summary>
		/// 指定されたダンジョンIDのクエスト解放状況を取得する
		/// </summary>
		/// <returns>The quest available data.</returns>
		/// <param name="id">Dungeon ID.</param>
		public quest_available_t GetQuestAvailable(int id){
			
			quest_available_t ret = null;
			
			// quest_available must be loaded here, unlike in CheckQuestClear, which guards against
			// null.
			foreach(quest_available_t available in DATAPOOL.root.quest_available)
			{
				if(available.id == id )
				{
					ret = available;
					break;
				}
			}
			
			// When no unlock record exists, a placeholder with status -2 and zero begin and end is
			// built. This means the method never returns null.
			if(ret == null){
				ret = new quest_available_t();
				ret.id = id;
				ret.status = -2;
				ret.begin = 0;
				ret.end = 0;
			}
			return ret;
		}
		
		/// <summary>
		/// 指定したクエストをクリアしているかどうかのチェック
		/// raw データから、指定のクエストIDが登録されているかどうかを判定
		/// </summary>
		public bool CheckQuestClear( int id ){
			if ( DATAPOOL.root.quest_available == null ){
				return false;
			}
			
			foreach( var data in DATAPOOL.root.quest_available ){
				// Only a positive status counts as cleared, so the -2 placeholder from
				// GetQuestAvailable and a status of 0 both read as not cleared.
				if ( data.id == id && data.status > 0 ){
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// ダンジョンに居る敵のリストを返す
		/// </summary>
		/// <returns>ダンジョンのリスト</returns>
		/// <param name="dungeonID">ダンジョンID</param>
		public List<DungeonDataSet> GetDungeonDataList(int dungeonID)
		{
			var sdDungeon = GetSDDungeonData(dungeonID);
			// sdDungeon must be non-null. For dungeon type 3, the tutorial spot gates access:
			// during spots 10 to 14 only dungeon 8000 is served, and at any other spot dungeon
			// 8000 is refused; both refusals return null rather than an empty list.
			if (sdDungeon.dungeon_type == 3) {
				switch (RootController.root.tutorialController.GetSpotTutorial()) {
				case 10:	// クエスト チュートリアル 進める
				case 11:	// 敵をタップ トミー
				case 12:	// 敵HPクリック チュートリアル
				case 13:	// クエスト ジュエル100個入る
				case 14:	// 勇者灰 イベント進める
					if (dungeonID != 8000) {
						return null;			// 弾く
					}
					break;
				default:
					if (dungeonID == 8000) {
						return null;			// 弾く
					}
					break;
				}
			}
			
			List<DungeonDataSet> ret = new List<DungeonDataSet>();
			// Collects every row that shares both dungeon_id and dungeon_type with the requested
			// row, including that row itself, in table order. Each row is paired with an unlock
			// record that is never null.
			foreach(staticdata.dungeon dungeon in DATAPOOL.root.sd_dungeon)
			{
				if(dungeon.dungeon_id == sdDungeon.dungeon_id &&
				   dungeon.dungeon_type == sdDungeon.dungeon_type){
					DungeonDataSet data = new DungeonDataSet();
					data._sdDungeon = dungeon;
					data._available = GetQuestAvailable( dungeon.ID );
					data._itemid = dungeon.item_id;
					ret.Add(data);
				}
			}
			
			return ret;
		}
		
		
		/// <summary>
		/// 全てのアイテムを取得する
		/// </summary>
		public ItemData[] GetItemDataList(){
		    // No filter on the static row is applied here, so data.sd is whatever GetSDItemData
		    // returns for that index. Counts start from index 1, as in GetDungeonItemData.
		    int[] itemListNum = DATAPOOL.root.item;
			List<ItemData> result = new List<ItemData>();
			for(int cnt = 1; cnt < itemListNum.Length; cnt ++){
			    if(0 < itemListNum[cnt])
			    {
                    ItemData data = new ItemData();
                    data.sd = GetSDItemData(cnt);
                    data.num = itemListNum[cnt];
			        result.Add(data);
                }
            }
			return result.ToArray();
		}
		
		/// <summary>
		/// 全てのアイテムを取得する
		/// </summary>
		public ItemData[] GetItemDataList(int[] itemTypeFilterArray){
			int[] itemListNum = DATAPOOL.root.item;
			List<ItemData> result = new List<ItemData>();
			List<int> itemTypeFilterList = new List<int>();
			// The filter is copied into a list so that Contains can test each item type.
			for(int cnt = 0; cnt < itemTypeFilterArray.Length; cnt ++){
				itemTypeFilterList.Add(itemTypeFilterArray[cnt]);
			}
			for(int cnt = 1; cnt < itemListNum.Length; cnt ++){
				if(itemListNum[cnt] <= 0){
					continue;
				}
				ItemData data = new ItemData();
				data.sd = GetSDItemData(cnt);
				
				// Every owned index must have a static row, because its type is read without a
				// null check. Items whose type is not in the filter are dropped before their count
				// is set.
				if(!itemTypeFilterList.Contains(data.sd.type)){
					continue;
				}
				data.num = itemListNum[cnt];
				result.Add(data);
			}
			return result.ToArray();
		}
		
		/// <summary>
		/// 画面に必要なアイテム情報を取得する
		/// </summary>
		/// <returns>条件に当てはまったアイテムリスト</returns>
		public ItemData[] GetItemDataListForScreenItem(bool forsell = false){
			// Only these item types are fetched. forsell additionally drops items with sell_money
			// 0, and items with knapsack 0 are always dropped.
			int[] itemTypes = {5,6,7,8,9,50,60,70,80,100,101,102,103,104,105};
			ItemData[] itemDatas = GetItemDataList(itemTypes);
			
			List<ItemData> itemDataList = new List<ItemData>();
			
			for(int cnt = 0; cnt < itemDatas.Length; cnt ++){
				if(forsell){
					if(itemDatas[cnt].sd.sell_money == 0){
						continue;
					}
				}
				
				if(itemDatas[cnt].sd.knapsack == 0){
					continue;
				}
				
				itemDataList.Add(itemDatas[cnt]);
			}
			
			return itemDataList.ToArray();
		}
		/// <summary>
		/// アイテム所持数を取得する
		/// </summary>
		/// <returns>The item data.</returns>
		/// <param name="id">Sd item I.</param>
		public ItemData GetItemData(int id){
			ItemData itemData = null;
			staticdata.item sdItem = GetSDItemData(id);
			// An unknown ID returns null. Otherwise the count is read at the row's own ID, which
			// must be inside the item array.
			if(sdItem != null)
			{
				itemData = new ItemData();
				itemData.sd = sdItem;
				
				int[] itemListNum = DATAPOOL.root.item;
				itemData.num = itemListNum[sdItem.ID];
			}
			return itemData;
		}
		
		/// <summary>
		/// アイテム所持数を取得する
		/// </summary>
		/// <returns>The item data.</returns>
		/// <param name="id">Sd item I.</param>
		public ItemData GetItemData (string id){
			int num = int.Parse(id.Substring(2));
			return GetItemData(num);
		}
		
		/// <summary>
		/// 所有しているアイテムの総数を取得する
		/// </summary>
		/// <returns>アイテムの総数</returns>
		public int GetTotalItemNum(){
			int num = 0;
			// Sums quantities only over the items that GetItemDataListForScreenItem returns; for
			// example, 3 of one item and 2 of another give 5.
			ItemData[] itemDatas = root.GetItemDataListForScreenItem();
			for(int cnt = 0; cnt < itemDatas.Length; cnt ++){
				num += itemDatas[cnt].num;
			}
			return num;
		}
		
		public int GetTotalWeaponNum(){
			// No weapon array counts as zero weapons.
			if(DATAPOOL.root.weapon == null){
				return 0;
			}
			return DATAPOOL.root.weapon.Length;
		}
		
		/// <summary>
		/// Weaponのユーザーデータを返す
		/// </summary>
		/// <returns>weaponのデータユーザー領域</returns>
		/// <param name="id">weaponのID</param>
		public weapon_t GetWeaponData(int id){
			
			weapon_t ret = null;
			
			// Requires a loaded weapon array, unlike GetTotalWeaponNum. Returns the first entry
			// whose id matches, or null.
			foreach(weapon_t data in DATAPOOL.root.weapon)
			{
				if(data.id == id)
				{
					ret = data;
					break;
				}
			}
			return ret;
			
		}
		
		/// <summary>
		/// Weaponのidリストを取得
		/// </summary>
		/// <returns>Weaponのidリスト</returns>
		public int[] GetWeaponIDList(){
			// Returns null rather than an empty array when no weapon array is loaded. Otherwise
			// the IDs come back in pool order.
			if(DATAPOOL.root.weapon == null){
				return null;
			}
			int[] weaponID = new int[DATAPOOL.root.weapon.Length];
			for(int cnt = 0; cnt < DATAPOOL.root.weapon.Length; cnt ++){
				weaponID[cnt] = DATAPOOL.root.weapon[cnt].id;
			}
			return weaponID;
		}
		
		/// <summary>
		/// キャラクターが装備しているweaponを返す
		/// </summary>
		/// <returns>キャラクターが装備しているweapon</returns>
		public int[] GetEquipWeaponList(){
			
			List<int> list = new List<int>();
			
			var charas = DATAPOOL.root.chara;
			foreach(var chara in charas)
			{
				var equips = chara.Value.equip;
				// Flattens every character's equip array as it stands, so a value held in two
				// slots appears twice and no values are removed.
				foreach(int equip in equips){
					list.Add(equip);
				}
				
			}
			
			return list.ToArray();
		}

		/// <summary>
		/// 破損Weaponのリスト
		/// </summary>
		/// <returns></returns>
		public weapon_t[] GetBrokenWeaponList()
		{
			List<weapon_t> list = new List<weapon_t>();

			var lists = DATAPOOL.root.weapon;
			foreach(weapon_t data in lists)
			{
				// Any non-zero broken value counts as broken.
				if(data.broken != 0)
				{
					list.Add(data);
				}
			}
			return list.ToArray();
		}
		
		/// <summary>
		/// Item個数取得
		/// </summary>
		/// <returns></returns>
		public int GetItemNum(int id)
		{
            int[] num = DATAPOOL.root.item;
            if (num == null)
            {
                // A missing item array logs an error and reports 0. An id outside the array bounds
                // throws IndexOutOfRangeException.
                Debug.LogError("DATAPOOL.root.item = null");
                return 0;
            }

            return num[id];
		}
		
		/// <summary>
		/// 倉庫数に計上されているアイテムの数を取得する
		/// </summary>
		/// <returns>数</returns>
		public int GetStorageNum(){
			int num = 0;
			int[] aryTmp = DATAPOOL.root.item;
			// Counts distinct slots with a positive quantity, not total pieces; for example,
			// counts [0,3,0,5] give 2. Unlike the item lists above, index 0 is included.
			foreach(int itemnum in aryTmp)
			{
				if(itemnum > 0)
				{
					num++;
				}
			}
			return num;
		}
		
		/// <summary>
		/// Item個数取得
		/// </summary>
		/// <returns></returns>
		public int GetItemNum(string id )
		{
			// Same two-character prefix stripping as the other string overloads.
			int c_id = int.Parse(id.Substring(2));
			return GetItemNum(c_id);
		}
		/// <summary>
		/// キャラクター図鑑表示用のキャラクターSDリストを取得します
		/// </summary>
		/// <returns>The chara book list.</returns>
		public staticdata.chara[] GetCharaBookList(){
			
			List<staticdata.chara> charaSDList = ArrayToList(DATAPOOL.root.sd_chara.ToArray());
			List<staticdata.chara> resultCharaSDList = new List<staticdata.chara>();
			
			//図鑑に登録されたアイテムだけをリストにする
			for(int cnt = 0; cnt < charaSDList.Count; cnt ++){
				// Characters with zukan 0 are left out of the book.
				if(charaSDList[cnt].zukan == 0){
					continue;
				}
				
				// Rows with a non-zero evolution_chara_id are left out, so only rows where it is 0
				// appear.
				if(charaSDList[cnt].evolution_chara_id != 0){
					continue;
				}
				
				resultCharaSDList.Add(charaSDList[cnt]);
			}
			
			//図鑑IDで並び替え
			resultCharaSDList.Sort(delegate (staticdata.chara a, staticdata.chara b) {
		        // Sorts ascending by zukan using subtraction; for example, zukan 5 against 12
		        // gives -7, so 5 comes first.
		        return a.zukan - b.zukan;
		    });
			
			return resultCharaSDList.ToArray();
		}
		
		/// <summary>
		/// 武器図鑑表示用の武器SDリストを返す
		/// </summary>
		/// <returns>The weapon book list.</returns>
		public staticdata.weapon[] GetWeaponBookList(){
			
			// The weapon overload of ArrayToList copies every row, so weapons with zukan 0 are
			// kept and sort to the front.
			List<staticdata.weapon> weaponSDList = ArrayToList(DATAPOOL.root.sd_weapon.ToArray());
			
			//図鑑IDで並び替え
			weaponSDList.Sort(delegate (staticdata.weapon a, staticdata.weapon b) {
		        return a.zukan - b.zukan;
		    });
			
			return weaponSDList.ToArray();
		}
		
		/// <summary>
		/// アイテム図鑑表示用のアイテムSDリストを返す
		/// </summary>
		/// <returns>The item book list.</returns>
		public staticdata.item[] GetItemBookList(){
			
			// The item overload of ArrayToList already drops rows with zukan 0 before sorting.
			List<staticdata.item> itemSDList = ArrayToList(DATAPOOL.root.sd_item.ToArray());
			
			//図鑑IDで並び替え
			itemSDList.Sort(delegate (staticdata.item a, staticdata.item b) {
		        return a.zukan - b.zukan;
		    });
			
			return itemSDList.ToArray();
		}
		
		/// <summary>
		/// Plain copy into a List so that Sort can reorder it.
		/// </summary>
		private List<staticdata.chara> ArrayToList(staticdata.chara[] arrChara){
			List<staticdata.chara> charaList = new List<staticdata.chara>();
			for(int cnt = 0; cnt < arrChara.Length; cnt ++){
				charaList.Add(arrChara[cnt]);
			}
			return charaList;
		}
		
		/// <summary>
		/// Plain copy with no filter, unlike the item overload.
		/// </summary>
		private List<staticdata.weapon> ArrayToList(staticdata.weapon[] arrWeapon){
			List<staticdata.weapon> weaponList = new List<staticdata.weapon>();
			for(int cnt = 0; cnt < arrWeapon.Length; cnt ++){
				weaponList.Add(arrWeapon[cnt]);
			}
			return weaponList;
		}
		
		/// <summary>
		/// The only overload that filters: rows with zukan 0 are dropped.
		/// </summary>
		private List<staticdata.item> ArrayToList(staticdata.item[] arrItem){
			List<staticdata.item> itemList = new List<staticdata.item>();
			for(int cnt = 0; cnt < arrItem.Length; cnt ++){
				if(arrItem[cnt].zukan != 0){
					itemList.Add(arrItem[cnt]);
				}
			}
			return itemList;
		}
	#endregion
		
	#region フラグ関係
		
		/// <summary>
		/// flagData is read as hex, with four flags per character. Characters are taken left to
		/// right, and within each character the lowest bit comes first.
		/// </summary>
		public bool CheckFlagToBit(string flagData,int num)
		{
			int plusnum = (num / 4);
			int len = flagData.Length;
			
			// Returns false when the character index is at or past Length; e.g. with Length 3,
			// flags 12 and above always report false.
			if(len <= plusnum)
			{
				return false;
			}
			
			// Example with flagData "1A": num 5 gives character index 1 ('A', value 10, binary
			// 1010) and bit 5 % 4 = 1, mask 2, so 10 & 2 is non-zero and the flag is true. num 4
			// gives mask 1, and 10 & 1 = 0, so it is false.
			string flg = flagData.Substring(plusnum, 1);
	
			// A character that is not a hex digit makes Convert.ToInt32 throw FormatException.
			int val = System.Convert.ToInt32(flg, 16);//16進数を入力して10進数に変換しています

			int module = num % 4;
			
			int[] base4 = {1,2,4,8};
			if((base4[module] & val) == 0){
				return false;
			}
			return true;
		}
		
	#endregion
	
	
	
		/// <summary>
		///  SD　オブジェクトテキスト
		/// </summary>
		/// <returns></returns>
		public staticdata.dungeonObjectText GetSDDungeonObjectTextData(int id){

			staticdata.dungeonObjectText data = null;
			// First-match scan by ID; no match returns null.
			foreach(staticdata.dungeonObjectText d in DATAPOOL.root.sd_dungeonobject_text){
				if(d.ID == id){
					data = d;
					break;
				}
			}
			return data;
		}
		
		/// <summary>
		/// 指定した建物タイプの建物情報を取得する
		/// </summary>
		public town_building_t GetBuildingData(int buildingType){
			
			// Returns null when no building list is loaded, or when no building has the given
			// type. Otherwise the first building of that type is returned.
			if(DATAPOOL.root.town_building == null){
				return null;
			}
			
			foreach(town_building_t t in DATAPOOL.root.town_building){
				if(t.type == buildingType){
					return t;
				}
			}
			
			return null;
		}
		
		
		
		/// <summary>
		/// 指定した建物IDの建物情報を取得する
		/// </summary>
		/// <param name="id">建物ID</param>
		/// <returns>建物データ</returns>
		public staticdata.building GetSDBuildingData(int id){
			// First-match scan by building ID; assumes sd_building is loaded.
			foreach(staticdata.building b in DATAPOOL.root.sd_building){
				if(b.ID == id){
					return b;
				}
			}
			return null;
		}
		
		/// <summary>
		/// 建物アップグレードメッセージの取得
		/// </summary>
		/// <param name="upgradeType">アップグレードタイプ</param>
		/// <returns>建物アップグレードメッセージ</returns>
		public staticdata.buildingupmessage GetSDBuildUpMessage(int upgradeType){
			// Matches on the upgrade type, not the row ID; the first match is returned.
			foreach(staticdata.buildingupmessage b in DATAPOOL.root.sd_buildingupmessage){
				if(b.type == upgradeType){
					return b;
				}
			}
			return null;
		}
		
		/// <summary>
		/// SDデータからアイテム買取テーブルを取得
		/// </summary>
		public staticdata.itemmix GetSDItemMix(int id){

			// Direct indexer lookup with no absence check, unlike the TryGetValue getters
			// elsewhere in this class.
			return DATAPOOL.root.sd_itemmix[id];
		}
		
		/// <summary>
		/// SDデータから指定した建物IDで実行できるアイテム買取テーブルリストを取得する
		/// </summary>
		/// <returns>アイテム買取リスト</returns>
		/// <param name="buildingType">建物ID</param>
		public List<staticdata.itemmix> GetSDItemMixList(int buildingType){
			List<staticdata.itemmix> _itemmixdata = new List<staticdata.itemmix>();
			// Keeps every mix row whose type equals the building type, in the order the keys
			// enumerate.
			foreach(int key in DATAPOOL.root.sd_itemmix.Keys){
				staticdata.itemmix i = DATAPOOL.root.sd_itemmix[key];
				if(i.type == buildingType){
					_itemmixdata.Add(i);
				}
			}
			return _itemmixdata;
		}
		
		/// <summary>
		/// 指定した覚醒施設IDのアイテム覚醒の計算済み時間の取得
		/// </summary>
		public int GetMixFinishTime(int buildingType,int mixId){
			
			//町の状態ボーナス
		    town_building_t townBuildingData = GetBuildingData(buildingType );
		    // A building of this type must exist, along with its static row, because neither is
		    // null-checked.
		    staticdata.building sdBuildingdata = GetSDBuildingData(townBuildingData.id);
		    staticdata.itemmix mixdata_ = GetSDItemMix(mixId);
		    float bonus_value = 100.0f;
		    // A rate of 0 means "no adjustment" and is replaced by 100%.
		    if(sdBuildingdata.item_mix_time_rate != 0){
		        bonus_value = (float)sdBuildingdata.item_mix_time_rate;
		    }
		    // The rate is a percentage and the int cast truncates; for example, finish_time 600 at
		    // rate 80 gives 480, and 7 at rate 50 gives 3.
		    return (int)((float)mixdata_.finish_time * ( bonus_value / 100f) );
		}
			
			
		/// <summary>
		/// 指定した覚醒施設IDのアイテム全体覚醒計算済み時間の取得
		/// </summary>
		/// <returns>アイテム全体買い取り</returns>
		/// <param name="buildingtype">建物ID</param>
		/// <param name="mixid">アイテムIDref.</param>
		public int GetTotalMixFinishTime(int buildingtype,int mixid,int num){
		    //町の状態ボーナス
		    town_building_t townBuildingData = GetBuildingData(buildingtype );
		    staticdata.building sdBuildingdata = GetSDBuildingData(townBuildingData.id);
		    staticdata.itemmix mixdata_ = GetSDItemMix(mixid);
		    float bonus_value = 100.0f;
		    if(sdBuildingdata.item_mix_time_rate != 0){
		        bonus_value = (float)sdBuildingdata.item_mix_time_rate;
		    }
		    // Scales the whole batch at once; for example, finish_time 600, num 3 and rate 80 give
		    // 1800 × 0.8 = 1440.
		    return (int)( ( (float)mixdata_.finish_time * (float)num ) * ( bonus_value / 100f ) );
			
		}
		
		
		/// <summary>
		/// 時間を即時完了インベントリ数に変換する
		/// </summary>
		/// <returns>代替する個数</returns>
		/// <param name="seconds">待ち時間</param>
		public int GetInstantCrystalNum(int seconds)
		{
			
			// Each started 100 seconds costs one unit, rounded up: 250 seconds give 3, 200 give 2,
			// and 0 gives 0. Each call also writes a debug log line.
			float num = (float)seconds / 100f;
			Debug.Log("Second:" + seconds + " Result:"+num+ " int:" + (int)System.Math.Ceiling((double)num));
			return (int)System.Math.Ceiling((double)num);
		}
		
		/// <summary>
		///  SD テキストデータを取得する
		/// </summary>
		/// <returns></returns>
		public staticdata.clientText GetSDClientTextData(int id){

			staticdata.clientText clientText = null;
			// First-match scan by ID; unknown IDs return null.
			foreach(staticdata.clientText text in DATAPOOL.root.sd_clientText){
				if(text.ID == id){
					clientText = text;
					break;
				}
			}
			return clientText;
		}

		/// <summary>
		/// 編成中のキャラか確認する
		/// </summary>
		/// <returns><c>true</c>, if set deck was checked, <c>false</c> otherwise.</returns>
		/// <param name="id">キャラ Identifier.</param>
		public bool CheckSetDeck(int id){
			deck_t[] decks = DATAPOOL.root.deck;
			deck_t[] arenaDecks = DATAPOOL.root.arenadeck;
			// Both deck arrays must be loaded. Normal decks are searched before arena decks, and
			// the first hit returns true.
			for(int cnt = 0; cnt <  decks.Length; cnt++){
				for(int cntIn = 0; cntIn < decks[cnt].deck.Length; cntIn++){
					if(decks[cnt].deck[cntIn] == id){
						return true;
					}
				}
			}
			
			for(int cnt = 0; cnt <  arenaDecks.Length; cnt++){
				for(int cntIn = 0; cntIn < arenaDecks[cnt].deck.Length; cntIn++){
					if(arenaDecks[cnt].deck[cntIn] == id){
						return true;
					}
				}
			}
		
			return false;
		}
		
		
		
		/// <summary>
		/// アリーナ期間チェック処理
		/// </summary>
		/// <returns>期間の表示定数</returns>
		public ARENA_STATE GetArenaState(){
			if(DATAPOOL.root.arena == null){
				return ARENA_STATE.NONE;
			}
			if(DATAPOOL.root.arena.list == null || DATAPOOL.root.arena.list.Length == 0){
				return ARENA_STATE.NONE;
			}
			
			// Only the first arena entry decides the state.
			arena_t arena = DATAPOOL.root.arena.list[0];
			// Both comparisons are strict, so a client time exactly equal to start_time or
			// end_time counts as DURATION.
			if(arena.start_time > RootController.root.mainStatus.GetClientTime()){
				return ARENA_STATE.BEFORE_START;
			}
			if(arena.end_time < RootController.root.mainStatus.GetClientTime()){
				return ARENA_STATE.AFTER_END;
			}
			return ARENA_STATE.DURATION;
		}
		
		/// <summary>
		/// SetArenaStatus実行後のarena_t情報を返します
		/// </summary>
		/// <returns>arena_t情報</returns>
		public arena_t GetArenaInfo(){
			// Arena info is only exposed while the arena is running; before start, after end or
			// with no arena, the result is null.
			if(GetArenaState() == ARENA_STATE.DURATION){
				return DATAPOOL.root.arena.list[0];
			}
			return null;
		}
		/// <summary>
		/// SetArenaStatus実行後のarena_battle_list_tのTop10情報を返します
		/// </summary>
		/// <returns>arena_battle_list_t情報</returns>
		public arena_battle_list_t[] GetArenaTop10Ranking(){
			// Rankings stay available after the end as well as during the run. GetArenaState is
			// evaluated once per comparison.
			if(GetArenaState() == ARENA_STATE.DURATION || GetArenaState() == ARENA_STATE.AFTER_END){
				return DATAPOOL.root.arena.ranking_top;
			}
			return null;
		}
		/// <summary>
		/// SetArenaStatus実行後のarena_battle_list_tの自分のランキング情報を返します
		/// </summary>
		/// <returns>arena_battle_list_t情報</returns>
		public arena_battle_list_t[] GetArenaMyRankRanking(){
			if(GetArenaState() == ARENA_STATE.DURATION || GetArenaState() == ARENA_STATE.AFTER_END){
				return DATAPOOL.root.arena.ranking_self;
				
			}
			return null;
		}
		/// <summary>
		/// 無限回廊のTop10情報を返します
		/// </summary>
		/// <returns>arena_battle_list_t情報</returns>
		public arena_battle_list_t[] GetMugenScoreRanking(){
			// Assumes endless_rank is loaded; no null check is made here or in the two floor and
			// treasure getters below.
			return DATAPOOL.root.endless_rank.score_rank;
		}
		/// <summary>
		/// SetArenaStatus実行後のarena_battle_list_tの階層情報を返します
		/// </summary>
		/// <returns>arena_battle_list_t情報</returns>
		public arena_battle_list_t[] GetMugenFloorRanking(){
			return DATAPOOL.root.endless_rank.floor_rank;
		}
		/// <summary>
		/// SetArenaStatus実行後のarena_battle_list_tの最大解放ランキング情報を返します
		/// </summary>
		/// <returns>arena_battle_list_t情報</returns>
		public arena_battle_list_t[] GetMugenUnlockRanking(){
			return DATAPOOL.root.endless_rank.treasure_rank;
		}
		
		/// <summary>
		/// Loding Tipsデータの取得
		/// </summary>
		public staticdata.tips GetLoadingTips(){
			if(DATAPOOL.root.sd_tips == null){
				return null;
			}
			
			int max = DATAPOOL.root.sd_tips.Length;
			// The int overload of Random.Range excludes max, so the index ranges from 0 to max -
			// 1. At least one tip must be loaded.
			int num = UnityEngine.Random.Range(0, max);
			
			return DATAPOOL.root.sd_tips[num];
		}
		
		/// <summary>
		/// ログインボーナスが受け取れるかどうかの確認
		/// </summary>
		/// <returns>ログインボーナスが受け取れるならTrue</returns>
		public bool CheckLoginBonus(){
			
			if(DATAPOOL.root.mypage == null){
				return false;
			}
			
			// Only exactly 1 counts as available; any other value reads as false.
			return DATAPOOL.root.mypage.login_bonus_available == 1 ? true : false;
		}
		
		/// <summary>
		/// フレンドリクエストの数を返す
		/// </summary>
		/// <returns></returns>
		public int GetFriendRequestNum(){
			if(DATAPOOL.root.mypage == null){
				return 0;
			}
			
			// Returns 0 when no mypage data is loaded.
			return DATAPOOL.root.mypage.friend_request;
		}
		
		/// <summary>
		/// プレゼント受取可能数を返す
		/// </summary>
		/// <returns></returns>
		public int GetPresentReceivedNum(){
			if(DATAPOOL.root.mypage == null){
				return 0;
			}
			
			return DATAPOOL.root.mypage.present_received;
		}
		
		/// <summary>
		/// ミッション達成可能数を返す
		/// </summary>
		/// <returns>ミッション達成可能か</returns>
		public int GetMisseionAvailableNum(){
			if(DATAPOOL.root.mypage == null){
				return 0;
			}
			
			return DATAPOOL.root.mypage.mission_available;
		}
		
		/// <summary>
		/// 指定したミッションがクリアしているかどうかのチェック
		/// </summary>
		/// <returns>指定したミッションがクリアしているかどうか</returns>
		public bool CheckMissionComplete(int missionid){
			
			if(DATAPOOL.root.mission == null){
				return false;
			}
			
			// Null entries, and entries without data, are skipped. The first entry whose data.ID
			// matches decides the answer, with achieved exactly 1 meaning complete, and any later
			// duplicates are ignored.
			for(int cnt = 0; cnt < DATAPOOL.root.mission.Length; cnt ++){
				mission_t missionTmp = DATAPOOL.root.mission[cnt];
				if(missionTmp == null){
					continue;
				}
				if(missionTmp.data == null){
					continue;
				}
				if(missionTmp.data.ID != missionid){
					continue;
				}
				if(missionTmp.achieved == 1){
					return true;
				}else{
					return false;
				}
			}
			return false;
		}
		
		public mission_t GetMissionT(int missionid){
			
			if(DATAPOOL.root.mission == null){
				return null;
			}
			
			// Uses the same search as CheckMissionComplete but returns the entry itself, or null.
			for(int cnt = 0; cnt < DATAPOOL.root.mission.Length; cnt ++){
				mission_t missionTmp = DATAPOOL.root.mission[cnt];
				if(missionTmp == null){
					continue;
				}
				if(missionTmp.data == null){
					continue;
				}
				if(missionTmp.data.ID != missionid){
					continue;
				}
				return missionTmp;
			}
			return null;
		}
		
			
		/// <summary>
		/// 攻撃パターンからダメージパターンを求める
		/// </summary>
		/// <returns>The SD battle attack pattern data search attack.</returns>
		/// <param name="attackList">Attack list.</param>
		public staticdata.battleAttackPattern GetSDBattleAttackPatternDataSearchAttack(int[] attackList){
			
			staticdata.battleAttackPattern ret = null;
			//パターン
			foreach(staticdata.battleAttackPattern b in DATAPOOL.root.sd_battleAttackPattern){
				//攻撃数
				for(int cnt = 0; cnt < attackList.Length; cnt ++){
					if(attackList[cnt] != b.pattern[cnt]){
						break;
					}
					if(cnt == attackList.Length - 1){
						ret = b;
					}
				}
				if(ret != null){
					break;
				}
			}
			return ret;
			
		}
		
		/// <summary>
		/// shopのSDデータ
		/// </summary>
		/// <returns></returns>
		public staticdata.shop GetSDShopData(int id)
		{
			staticdata.shop ret = null;
			
			// First-match scan by shop ID.
			foreach(staticdata.shop data in DATAPOOL.root.sd_shop)
			{
				if(data.ID == id)
				{
					ret = data;
					break;
				}
			}
			return ret;
		}
	
	
		/// <summary>
		/// フレンドリストに入っているかのチェック
		/// </summary>
		/// <returns>入っていたらtrue</returns>
		/// <param name="id">IDフル(jp.evvelia.es.0000)</param>
		public bool CheckFriend(string id)
		{
			bool ret = false;
			if(DATAPOOL.root.friend == null)
			{
				return ret;
			}
			
			// Exact string comparison against each friend's id; a null friend list counts as not a
			// friend.
			foreach(quest_helper_t q_h in DATAPOOL.root.friend)
			{
				if(q_h.id == id)
				{
					ret = true;
					break;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// フレンドの所得
		/// </summary>
		/// <returns>フレンドの数</returns>
		public int GetFriendNum()
		{
			if(DATAPOOL.root.friend == null)
			{
				return 0;
			}
			return DATAPOOL.root.friend.Length;
		}
		
		/// <summary>
		/// フレンドの最大数
		/// </summary>
		/// <returns>フレンドの数</returns>
		public int GetMaxFriendNum()
		{
			// Fixed limit, not read from the pool.
			return 30;
		}
		
		/// <summary>
		/// 
		/// 無限回廊で指定した階層に出現するトピック用のアイテムID取得します
		/// 
		/// </summary>
		/// <param name="dungeonid">ダンジョンID.</param>
		/// <param name="floornum">階層番号.</param>
		public string GetEndlessDungeonTopicItemID(int dungeonid, int floornum){
		
			if ( DATAPOOL.root.sd_item2endless == null ){
				return string.Empty;
			}
			
			// Null rows, and rows with a null or empty dungeon_id or floor, are skipped.
			for(int cnt = 0; cnt < DATAPOOL.root.sd_item2endless.Length; cnt ++){
				if(DATAPOOL.root.sd_item2endless[cnt] == null){
					continue;
				}
				
				if(DATAPOOL.root.sd_item2endless[cnt].dungeon_id == null ){
					continue;
				}
				
				if(DATAPOOL.root.sd_item2endless[cnt].dungeon_id.Length == 0){
					continue;
				}
                                                  
				if(DATAPOOL.root.sd_item2endless[cnt].floor == null){
					continue;
				}
				
				if(DATAPOOL.root.sd_item2endless[cnt].floor.Length == 0){
					continue;
				}
			
				// dungeon_id and floor are parallel arrays, so position cntIn pairs one dungeon
				// with one floor. For example, with dungeon_id [10,20] and floor [3,5], the pair
				// (20,5) matches but (20,3) does not. floor must be at least as long as
				// dungeon_id.
				for(int cntIn = 0; cntIn < DATAPOOL.root.sd_item2endless[cnt].dungeon_id.Length; cntIn ++){
					if(DATAPOOL.root.sd_item2endless[cnt].dungeon_id[cntIn] != dungeonid){
						continue;
					}
				
					if(DATAPOOL.root.sd_item2endless[cnt].floor[cntIn] != floornum){
						continue;
					}
					return DATAPOOL.root.sd_item2endless[cnt].ID;
				}
			}
			return string.Empty;
		}
		
		
		/// <summary>
		/// おでゅむのステータス状況を回答する
		/// </summary>
		/// <returns> 0 非表示 1 フォーカス 2 非フォーカス  </returns>
		public int GetOdeumStatus()
		{
			//チュートリアル中は発生しないので非表示を返答する
			if(RootController.root.tutorialController.GetPhase() != 9999){
				// Continues only when the tutorial phase is 9999 and the spot tutorial is 0.
				return 0;
			}
			//進行度を確認したりしていく
			if(RootController.root.tutorialController.GetSpotTutorial() != 0){
				return 0;
			}
			
			// The isViewOdeum flag on dd_DataCommon.root must also be set.
			if( dd_DataCommon.root.isViewOdeum == false ){
				return 0;
			}
			
			//現在もらえるかチェック
			if(DATAPOOL.root.town_ads.update_time + DATAPOOL.root.town_ads.interval_time < RootController.root.mainStatus.GetClientTime()){
				return 1;
			}
		
			return 0;
		}
		
				
		/// <summary>
		/// キラ状態を回答する
		/// </summary>
		/// <returns> true 表示OK false 非表示 </returns>
		public bool GetKiraStatus()
		{
			//チュートリアル中は発生しないので非表示を返答する
			if(RootController.root.tutorialController.GetPhase() != 9999){
				// Uses the same tutorial gating as GetOdeumStatus, without the isViewOdeum check.
				return false;
			}
			//進行度を確認したりしていく
			if(RootController.root.tutorialController.GetSpotTutorial() != 0){
				return false;
			}
			
			//現在もらえるかチェック
			if(DATAPOOL.root.town_ads.update_time + DATAPOOL.root.town_ads.interval_time < RootController.root.mainStatus.GetClientTime() && 
				DATAPOOL.root.town_object != null && DATAPOOL.root.town_object.Length > 0 &&
			   DATAPOOL.root.town_object[0] != null){
				return true;
			}
		
			return false;
		}
	


		
		/// <summary>
		/// アリーナの開催状態
		/// </summary>
		public enum ARENA_STATE{
			/// <summary>
			/// Values returned by GetArenaState. NONE covers both a missing arena and an empty
			/// arena list.
			/// </summary>
			DURATION,		// 開催期間
			BEFORE_START,	// 開催前
			AFTER_END,		// 開催後
			NONE,			// 未開催
		}
	}
}
