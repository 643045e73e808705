/*
 * Shows or hides the dot's on-state object.
 */
using UnityEngine;


/** ページダットのオン表示を切り替える。
 */
public class GachaPageDot : MonoBehaviour
{
	public GameObject	on;

	public void SetPageDot(bool dotenabled)
	{
		on.SetActive(dotenabled);
	}
}
