/*
 * Holds only hp and an int array of per-skill counts.
 */
using UnityEngine;

/** 通信切断時の復帰と中断(debug時の再起動)の復帰が同じ処理を使用しているので、
 *	内部に存在しない可能性のあるスキルを保存するのは必ず失敗する。
 */
public class quest_state_t : IDataPool
{
	public int				hp;
	public int[]			skill_num;
}
