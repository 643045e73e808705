/*
 * Carries what one dungeon floor needs: a random seed, grid size and cell attributes, battle
 * participants and formations, treasure storage, scenario keys, and asset names for ceiling,
 * floor, wall and pillar. It also holds sound numbers and floor flags. It has no methods, and many
 * of its fields share names with staticdata.dungeon and staticdata.endlessdungeon columns.
 */
using UnityEngine;

//! ゲームで使われるマップ
public class quest_map_t : IDataPool
{
	public rnd_seed_t rnd_seed;
	
	//! x軸サイズ
	public int width;
	/// <summary>
	/// Y-axis size, the companion of width.
	/// </summary>
	public int height;
	//! テクスチャ名
	public string			texture;
	//! マップに設置したポータルのオフセット
	public int portal_offset;
	/// <summary>
	/// Each entry names its own cell through its x and y fields.
	/// </summary>
	public map_export_attribute_t[] map_attr;
	/// <summary>
	/// Uses the same map_obj record as the objects placed in cells.
	/// </summary>
	public map_obj[]		portal_bonus;
	
	//! バトルシナリオシリーズ
	public btl_char_t[]			players;
	public btl_char_t[]			enemies;
	public btl_formation_t			player_form;
	/// <summary>
	/// An array, unlike the single player_form, so the enemy side can hold several formations.
	/// </summary>
	public btl_formation_t[]		enemy_form;
	
	//! 戦闘シーン終了時に読み込むテーブルデータの番号
	public int battle_result_id;
	//! 戦闘以外で起動するイベント(scenario)の種類
	public int event_type;
	
	//! 宝箱用の配置場所(GM編集者はこの箱に入ってるアイテムを宝箱に設定している
	public item_t[]			storage_items;
	public weapon_t[]		storage_weapons;
	/// <summary>
	/// Held as strings, unlike the typed item and weapon lists above.
	/// </summary>
	public string[]			storage_charas;
	
	public int		floor;
	/// <summary>
	/// Scenario keys are strings here, while staticdata.dungeon keeps its talk values as ints.
	/// </summary>
	public string	scenario_start;
	public string	scenario_boss_before;
	public string	scenario_boss_after;
	public int		boss_effect;
	
	/// <summary>
	/// Ceiling, floor, wall and pillar each use the same prefab, texture and normal triple of
	/// strings.
	/// </summary>
	public string	ceiling_prefab;
	public string	ceiling_texture;
	public string	ceiling_normal;
	
	public string	floor_prefab;
	public string	floor_texture;
	public string	floor_normal;
	
	public string	wall_prefab;
	public string	wall_texture;
	public string	wall_normal;

	public string	pillar_prefab;
	public string	pillar_texture;
	public string	pillar_normal;
	public int floor_type;
	public int floor_score;
	public int enemy_score_correction;
	
	public int next_is_portal;	//!< 次の階層がポータルか
	public int is_last;			//!< これが最後の階層か
	public int bgm;				//!< 曲番号
	public int boss_bgm;
	
	public int is_lucky;
	
}
