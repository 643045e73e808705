/*
 * Holds one banner's id, time window, name, link, graphic id and target screen fields.
 */
using UnityEngine;

//! 時刻で更新されるバナー
public class banner_t : IDataPool
{
	public int id;
	public int begin;
	public int end;
	public string name;
	public string link;
	public int linkcondition;
	//! 画像関連
	public string gra_id;
	//! 遷移先関連
	public string screen_id;
	public int screen_tab;
	public int screen_group;
}
