using UnityEngine;

/// <summary>
/// Player mission progress, with the static mission row kept alongside it.
/// </summary>
public class mission_t : IDataPool
{
	public int			type;				//!< staticdata::mission::typeの下3桁
	public int			progress;			//!< 達成更新回数
	public int			achieved;			//!< 達成回数
	public staticdata.mission	data;		//!< 静的データそのまま
	/// <summary>
	/// Nonzero hides the mission from the list.
	/// </summary>
	public int			hidden;				//!< 非表示
}
