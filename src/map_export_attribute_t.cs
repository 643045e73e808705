/*
 * Describes one map cell at x,y: its placed objects, graphic, three text triggers, gimmick type
 * and key item value.
 */
using UnityEngine;

public class map_export_attribute_t : IDataPool
{
	public int x;
	public int y;
	//! 配置したオブジェクト
	public map_obj[] objects;
	public string	gra;
	//! このセルに入るとテキストウィンドウが出てくる
	public int		text_check;
	//! 外出るときまたはイベント終了時にテキストウィンドウが出てくる
	public int		text_again;
	//! 宝箱全部取ったor　敵倒した時にテキストウィンドウが出てくる
	public int		text_dryup;
	//! ギミックタイプ
	public int		gimmick_type;
	public int keyitem;
}
