using UnityEngine;
using System;
using System.Collections.Generic;
using EvvaVo;

/// <summary>
/// threadと同期するUnityタスクをRunさせるためのUnity機能
/// このクラスはScene毎に自動生成する (Instanceを取った時)
/// </summary>
public class VGThreadPumpBehaviour : MonoBehaviour {
	private List<UnityTaskHolder> _taskList;
	/// <summary>
	/// The lock object is a string built from a random value; it is only created in
	/// EnsureMyInstances.
	/// </summary>
	private string _lockObject;
	
	private static VGThreadPumpBehaviour instance_ = null;
	private static void EnsureInstance()
	{
		if (instance_ == null)
		{
			// An instance found in the scene is used as well; either way its list and lock object
			// are created by EnsureMyInstances.
			instance_ = FindObjectOfType(typeof(VGThreadPumpBehaviour)) as VGThreadPumpBehaviour;
			if (instance_ == null)
			{
				var go = new GameObject("[VGThreadPumpBehaviour]");
				go.hideFlags = HideFlags.NotEditable;
				instance_ = go.AddComponent<VGThreadPumpBehaviour>();
			}
			if (instance_._lockObject == null)
			{
				instance_.EnsureMyInstances();
			}
		}
	}
	
	private void EnsureMyInstances()
	{
		_taskList = new List<UnityTaskHolder>();
		// Example: a Random.value of 0.25 gives the lock string "0.25".
		_lockObject = string.Format("{0}", UnityEngine.Random.value);
	}

	public static VGThreadPumpBehaviour Instance
	{
		get
		{
			EnsureInstance();
			return instance_;
		}
	}

	/// <summary>
	/// Called from worker threads; the task then runs on the main thread during the next Update.
	/// </summary>
	public void AddTask( UnityTaskHolder uth)
	{
		lock( _lockObject)
		{
			_taskList.Add(uth);
		}
	}
	
	/// <summary>
	/// Aborting wakes any worker still waiting on a queued task, so it is not left blocked after
	/// the scene unloads.
	/// </summary>
	void OnDestroy()
	{
		lock( _lockObject )
		{
			if(_taskList != null) {
				foreach(var task in _taskList)
				{
					task.Abort();
				}
				_taskList.Clear();
			}
			_taskList = null;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Tasks are taken out under the lock and run after it is released, so a task that calls
		// AddTask queues for the next Update.
		List<UnityTaskHolder> tasks = null;
		lock( _lockObject )
		{
			if(_taskList != null) {
				tasks = new List<UnityTaskHolder>(_taskList);
				_taskList.Clear();
			}
		}
		if(tasks != null) {
			foreach(var task in tasks)
			{
				task.Exec();
			}
		}
	}
}
