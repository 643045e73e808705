using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Holds the icon and the two labels (name with count, detail) that DialogMixFinish fills for
	/// each accepted item.
	/// </summary>
	public class DialogMixFinishItem : MonoBehaviour
	{
		public UITexture _texture;
		public UILabel _labelTitle;
		public UILabel _labelDetail;
	}
}
