/*
 * Queues work on VGThreadPumpBehaviour.Instance; Exec(Action) wraps it and calls Wait,
 * Exec(UnityTaskHolder) only queues.
 */
using System;

namespace EvvaVo
{
	public class UnityTask
	{
		public static void Exec(Action act)
		{
			UnityTaskHolder holder = new UnityTaskHolder(act) ;
			VGThreadPumpBehaviour.Instance.AddTask(holder) ;
			holder.Wait() ;
		}

		public static	void Exec(UnityTaskHolder act)
		{
			VGThreadPumpBehaviour.Instance.AddTask(act) ;
		}
	}
}
