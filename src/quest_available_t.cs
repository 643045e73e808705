/*
 * Holds one quest's id, status, time window and event fields.
 */
using UnityEngine;

public class quest_available_t : IDataPool
{
	public int id;
	public int status;
	public int begin;
	public int end;
	//! イベントクエスト用の期限情報
	public int event_type;
	public int event_end;
	public int portal;
}
