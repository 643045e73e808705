// Stand-in for the Unity engine: Animator (triggers are kept; nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		readonly HashSet<string> _triggers = new HashSet<string>();

		public void SetTrigger(string name) { _triggers.Add(name); }
	}
}
