using UnityEngine;

/// <summary>
/// News shown between begin and end.
/// </summary>
public class news_t : IDataPool
{
	//! このニュースのID
	public int id;
	//! 表示開始時刻
	public int begin;
	//! 表示終了時刻
	public int end;
	//! ニュースの内容
	public string text;
}
