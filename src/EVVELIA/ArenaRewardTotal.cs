/*
 * Fills one row of the cumulative reward list. It shows a small reward cell at minimum level, the
 * point total needed, and either a reached mark or the points still missing.
 */
namespace EVVELIA
{
	using UnityEngine;

	// アリーナ累計報酬ウィンドウ 1行分
	public class ArenaRewardTotal : MonoBehaviour
	{
		public const string _DETAIL_BUTTON_NAME = "DETAIL_";
		public dd_Number _numPoint;
        public dd_Number _numPointShort;
        public GameObject _goPointShort;
        public GameObject _goOk;
        public GameObject _prefabRewardSmall;
        public GameObject _goItemPos;
        public GameObject _goOkBg;

        // ボタン名
        public GameObject _goDetailButton;

		public void SetRewardTotal(string itemId, int itemNum, int point, int nowPoint)
		{
			// The detail button is renamed with the reward id, for example "DETAIL_ch12", so its
			// click name carries the reward it belongs to.
			_goDetailButton.name = _DETAIL_BUTTON_NAME + itemId;
			GameObject go = NGUITools.AddChild (_goItemPos, _prefabRewardSmall);
			ArenaRewardSmall script = go.GetComponent<ArenaRewardSmall> ();
			script.SetRewardData (itemId, itemNum, false);

			_numPoint.UpdateNumber (point.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numPoint.UpdateDepth (50);

            bool isNowPoint = false;
            // Hitting the target exactly counts as reached. Otherwise the shortfall is shown:
            // point 500 with nowPoint 320 shows 180.
            if (point <= nowPoint)
            {
                isNowPoint = true;
            }

            if (isNowPoint)
            {
                _goOk.SetActive(true);
                _goOkBg.SetActive(true);
                _goPointShort.SetActive(false);
            }
            else
            {
                _goOk.SetActive(false);
                _goOkBg.SetActive(false);
                _goPointShort.SetActive(true);

                _numPointShort.UpdateNumber((point - nowPoint).ToString(), dd_Number.NumberColor.BASECOLOR, false);
                _numPointShort.UpdateDepth(50);
            }
		}
	}
}
