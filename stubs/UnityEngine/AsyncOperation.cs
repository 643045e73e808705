// Stand-in for the Unity engine: AsyncOperation and its kinds (ResourceRequest, AssetBundleRequest); each finishes at the end of the frame it started in.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction, IPendingOperation
	{
		internal bool _isDone;
		internal Action _onComplete;

		public bool isDone { get { return _isDone; } }
		public float progress { get { return _isDone ? 1f : 0f; } }

		internal AsyncOperation() { }

		internal static T Start<T>(T op) where T : AsyncOperation
		{
			EngineLoop.AddPending(op);
			return op;
		}

		bool IPendingOperation.Complete()
		{
			if (_onComplete != null) _onComplete();
			_isDone = true;
			return true;
		}
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object _asset;

		public Object asset { get { return _asset; } }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal Object _asset;

		public Object asset { get { return _asset; } }
	}
}
