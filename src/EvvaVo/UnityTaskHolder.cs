using System;
using System.Threading;




namespace EvvaVo
{
	/// <summary>
	/// unity task holder.
	/// ManualResetEventを利用したUnity向けのタスクホルダ
	/// 
	/// Example:
	///  var th = new UnityTaskHolder(()=>{ });
	///  th.WaitForSeconds(1.0f);
	///  if(th.IsDone)
	///  {
	///    th.Dispose();
	///  }
	/// </summary>
	public class UnityTaskHolder
	{
		/// <summary>
		/// Set by Abort and never read here; Abort also sets doneEvent, so waiters wake up without
		/// the action having run.
		/// </summary>
		protected ManualResetEvent abortEvent = new ManualResetEvent(false);
		protected ManualResetEvent doneEvent = new ManualResetEvent(false);
		protected bool hasStarted;
		private Action action;

		public UnityTaskHolder(Action action)
		{
			this.action = action;
		}

		/// <summary>
		/// Blocks until Exec finishes or Abort is called; called from the pump's own Update thread
		/// it would never return.
		/// </summary>
		public void Wait()
		{
			doneEvent.WaitOne();
		}

		public void WaitForSeconds(float seconds)
		{
			doneEvent.WaitOne(TimeSpan.FromSeconds(seconds));
		}

		public void Abort()
		{
			abortEvent.Set();
			doneEvent.Set();
		}

		public bool IsDone
		{
			get
			{
				// A zero timeout polls the event without blocking, so this is safe to call every
				// frame.
				return doneEvent.WaitOne(0);
			}
		}

		// 非同期に呼び出す時は利用しない
		public virtual void Exec()
		{
			// Marks the task as started so Dispose knows to wait for Exec to finish before closing
			// the events.
			hasStarted = true;
			this.action();
			doneEvent.Set();
		}

		/// <summary>
		/// Dispose on a task that was queued but never executed does not wait, so a thread still in
		/// Wait() would see its events closed.
		/// </summary>
		public void Dispose()
		{
			if (hasStarted)
			{
				Wait();
			}
			doneEvent.Close();
			abortEvent.Close();
		}
	}


	/// <summary>
	/// unity task holder.
	/// function版
	/// 
	/// Example:
	///  var fth = new UnityFuncHolder<int>( ()=>{ return 1; } );
	///  fth.WaitForSeconds(1.0f);
	///  if(fth.IsDone)
	///  {
	///    int i = fth.Result;
	///    fth.Dispose();
	///  }
	/// </summary>
	public class UnityFuncHolder<T> : UnityTaskHolder
	{
		private Func<T> _function;
		private T _result;

		public UnityFuncHolder(Func<T> function) : base(null)
		{
			_function = function;
		}

		// 非同期に呼び出す時は利用しない
		public override void Exec()
		{
			hasStarted = true;
			_result = _function();
			doneEvent.Set();
		}

		/// <summary>
		/// Blocks until done; after Abort, it returns default(T) because Exec never ran.
		/// </summary>
		public T Result
		{
			get
			{
				if (!IsDone)
				{
					Wait();
				}
				return _result;
			}
		}
	}
}
