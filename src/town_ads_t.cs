using UnityEngine;

//! 拡張景品管理
public class town_ads_t : IDataPool
{
	//! Vungle出現率(0-100で設定、0なら0％、100なら100％)
	public int vungle_rate;
	//! タップジョイ出現率(0-100で設定、0なら0％、100なら100％)
	public int tapjoy_rate;
	//! Chartboost出現率(0-100で設定、0なら0％、100なら100％)
	public int chartboost_rate;
	//! 広告表示可能な間隔
	public int interval_time;
	//! 広告配置最終更新日付
	public int update_time;
};
