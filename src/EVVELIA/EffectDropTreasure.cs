using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Pooled drop flight from a beaten enemy to the item icon, or to the coin icon for gold
	/// ("it" id 3); done is called when it lands, and the drop is then added to the knapsack.
	/// </summary>
	public class EffectDropTreasure : MonoBehaviour
	{
		private const int GOLD_ITEM_ID = 3;

		public UILabel _labelNum;

		public bool _useFlag;

		public void StartEffect(Vector3 startPos, Vector3 endPos, Vector3 coinPos, string itemId, int itemNum, System.Action<string> done)
		{
			_useFlag = true;
			gameObject.SetActive(true);
			if (_labelNum != null)
			{
				_labelNum.text = itemNum.ToString();
			}
			Vector3 goalPos = endPos;
			if (itemId.StartsWith("it") && int.Parse(itemId.Substring(2)) == GOLD_ITEM_ID)
			{
				goalPos = coinPos;
			}
			gameObject.transform.localPosition = startPos;
			// It hops up first, then flies to the icon.
			Vector3 hopPos = new Vector3(startPos.x, startPos.y + 80, startPos.z);
			TweenPosition hop = TweenPosition.Begin(gameObject, 0.3f, hopPos);
			hop.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set(hop.onFinished, delegate() {
				TweenPosition fly = TweenPosition.Begin(gameObject, 0.6f, goalPos);
				fly.method = UITweener.Method.EaseIn;
				VGEventDelegate.Set(fly.onFinished, delegate() {
					gameObject.SetActive(false);
					_useFlag = false;
					done("end");
				}, true);
			}, true);
		}
	}
}
