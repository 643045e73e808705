using UnityEngine;

namespace EVVELIA {
/// <summary>
/// タウン画面の選択ボタン.
/// </summary>
public class TownmapButton : MonoBehaviour
{
	#region プロパティ

	#region タウンマップボタンの画像
	[SerializeField]
	private UISprite _spriteMask;	// タップ時に表示される.
	[SerializeField]
	private UISprite _spriteBackground;
	#endregion

	#endregion

	/// <summary>
	/// Sets whether the button is disabled.
	/// </summary>
	/// <param name="isDisable">If set to <c>true</c> the button cannot be touched.</param>
	public void SetDisable(bool isDisable)
	{
		// Touch input is enabled by the presence of MessageTransfar, so removing or adding the
		// component is what toggles touchability.
		MessageTransfar transfer = GetComponent<MessageTransfar>();

		// タッチ不可能状態にする.
		if(transfer != null && isDisable == true)
		{
			// Only destroyed when present and disabling, so repeated calls with the same flag do
			// nothing.
			Destroy(transfer);
		}
		// タッチ可能状態にする.
		else if(transfer == null && isDisable == false)
		{
			gameObject.AddComponent<MessageTransfar>();
		}

		// マスクを変更.
		_spriteMask.gameObject.SetActive(isDisable);
		// 背景を変更.
		_spriteBackground.gameObject.SetActive(isDisable);

		// 変更したボタン画像を元の状態に戻す.
		GetComponent<UISprite>().color = GetComponent<UIButton>().defaultColor;
	}

	public Vector2 GetSize()
	{
		// The size comes from the background sprite even while it is hidden.
		return _spriteBackground.localSize;
	}
}

}
