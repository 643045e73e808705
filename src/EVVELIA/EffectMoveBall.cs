using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// One reward orb: the outer object flies to the counter while the inner ball swings; only the
	/// look of the reward kind ("coin", "exp", "fp") is shown.
	/// </summary>
	public class EffectMoveBall : MonoBehaviour
	{
		public GameObject _goBall;
		public GameObject _goCoin;
		public GameObject _goExp;
		public GameObject _goFp;

		public GameObject GetMovePosition()
		{
			return _goBall;
		}

		public void SetEffectActive(string type)
		{
			_goCoin.SetActive(type == "coin");
			_goExp.SetActive(type == "exp");
			_goFp.SetActive(type == "fp");
		}
	}
}
