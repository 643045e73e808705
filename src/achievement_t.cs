using UnityEngine;

//! アチーブメント用構造体。必要なサーバから受け取ったdataだけを保存する
public class achievement_t : IDataPool
{
	/// <summary>
	/// Both fields are raw strings received from the server, matching mission.achievement_a and
	/// achievement_i.
	/// </summary>
	public string a;		//!< 達成条件文字列
	public string i;		//!< id文字列
}
