using UnityEngine;

namespace DD
{
	/// <summary>
	/// The pile of goodies picked up during berserk, kept as child objects of the stack; when the
	/// wheel settles they are used up.
	/// </summary>
	public class GoodiesStack : MonoBehaviour
	{
		public void ApplyGoodies()
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
		}
	}
}
