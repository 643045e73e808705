/*
 * Shows a rarity icon, chosen by the rarity as a two-digit number, and a "rest/max" count.
 * Initialize sets both in one call.
 */
using UnityEngine;

namespace EVVELIA {
	public class BreakersNumPlate : MonoBehaviour {

		public dd_Number _numBreakers;
		public UI2DSprite _2dsprarity;

		public void Initialize(int rarity, int rest, int max) {
			SetRarity (rarity);
			SetRestNum (rest, max);
		}

		/// <summary>
		/// レアリティ
		/// </summary>
		/// <param name="rarity">Rarity.</param>
		private void SetRarity(int rarity) {
			// Rarity 3 loads the path ending in "_03".
			_2dsprarity.sprite2D = Resources.Load<Sprite>("rarity/icon_rarity_chara_detail_" + rarity.ToString("D2"));
		}

		private void SetRestNum(int rest, int max) {
			_numBreakers.UpdateNumber (rest.ToString () + "/" + max.ToString (), dd_Number.NumberColor.BASECOLOR);
			_numBreakers.UpdateDepth (15);
		}
	}
}
