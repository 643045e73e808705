/*
 * Sets the single attached label's text to the given string.
 */
namespace EVVELIA
{
	using UnityEngine;

	// アリーナ報酬 テキスト表示
	public class ArenaRewardText : MonoBehaviour
	{
		public UILabel _labelText;

		public void SetText(string text)
		{
			_labelText.text = text;
		}
	}
}
