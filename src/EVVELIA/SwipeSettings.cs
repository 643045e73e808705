/*
 * Holds shared swipe tuning values and applies them to NGUI scroll views and center-on-child
 * components. The GameObject overloads look the component up and only log when it is absent, while
 * the component overloads assign directly.
 */
using UnityEngine;

namespace EVVELIA
{
  public class SwipeSettings
	{
		/// <summary>
		/// Writable statics: a new value reaches only components updated after the change.
		/// </summary>
		public static float MOMENTUM_AMOUNT = 70.0f; //(default:35)
		public static float NEXTPAGE_THRESHOLD = 40.0f; //(default:100)

		public static void UpdateMomemtumAmount(GameObject go)
		{
			var sv = go.GetComponent<UIScrollView>();
			if(sv == null)
			{
				Debug.Log("SwipeSettings( UIScrollView not found )");
				return;
			}
			sv.momentumAmount = MOMENTUM_AMOUNT;
		}
		
		public static void UpdateMomemtumAmount(UIScrollView scrollview)
		{
			scrollview.momentumAmount = MOMENTUM_AMOUNT;
		}

		public static void UpdateNextPageThreshold(GameObject go)
		{
			var centeron = go.GetComponent<UICenterOnChild>();
			if(centeron == null)
			{
				Debug.Log("SwipeSettings( UICenterOnChild not found )");
				return;
			}
			centeron.nextPageThreshold = NEXTPAGE_THRESHOLD;
		}

		public static void UpdateNextPageThreshold(UICenterOnChild centeron)
		{
			centeron.nextPageThreshold = NEXTPAGE_THRESHOLD;
		}
	}
}
