using UnityEngine;

/// <summary>
/// Scrolling ticker message; display picks the animation used to show it.
/// </summary>
public class ticker_t : IDataPool
{
	//! このニュースのID
	public int id;
	//! 表示開始時刻
	public int begin;
	//! 表示終了時刻
	public int end;
	//! ニュースの内容
	public string text;
	//! 出現演出タイプ
	public string display;
}
