/*
 * Runs an action on a new background thread, but only once the scene's pump behaviour instance is
 * obtained. It records each started thread in one static list so that AllStop can abort them all
 * and reset the list. On any exception, CreateThread logs it and returns null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
namespace EvvaVo
{
	public class VGThread
	{
		Action _thaction;
		Thread _th;
		static List<Thread> _threadList;
		VGThread( System.Action threadAction)
		{
			_thaction = threadAction;
		}

		internal void start()
		{
			_th = new Thread(ToDo);
			_th.Start();
			_threadList.Add(_th);
		}
		protected void ToDo()
		{
			_thaction();
		}

		public static VGThread CreateThread( System.Action threadAction)
		{
			try
			{
				VGThreadPumpBehaviour pumpInstance = VGThreadPumpBehaviour.Instance;
				if (pumpInstance != null)
				{
					if(_threadList == null)
					{
						_threadList = new List<Thread>();
					}
					VGThread vth = new VGThread(threadAction);
					vth.start();
					return vth;
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			return null;
		}

		public static void AllStop()
		{
			if(_threadList != null)
			{
				foreach(var t in _threadList)
				{
					if(t == null)
						continue;

					t.Abort();
				}
			}
			_threadList = null;
		}
	}

}
