using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The character level up screen. The character screens use its helpers to show a character's
	/// name, level, experience and awakening.
	/// </summary>
	public class CharacterLevelUpScreen : ScreenBase
	{
		public static void SetCharaName( UILabel title, UILabel name, staticdata.chara sdChara )
		{
			title.text = sdChara.title[0];
			name.text = sdChara.name[0];
		}

		public static void SetParamNum( dd_Number number, int value, int depth )
		{
			number.UpdateNumber( value.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			number.UpdateDepth( depth );
		}

		/// <summary>
		/// Fills the bar with the progress of exp (plus addExp) inside its level; a character at
		/// its level cap shows a full bar.
		/// </summary>
		public static void SetCharaExpBar( UISlider bar, int exp, chara_t chara, staticdata.chara sdChara, int addExp = 0 )
		{
			exp += addExp;
			int maxLevel = dd_DataPool.root.GetCharaMaxLevel( chara, sdChara );
			if( dd_DataPool.root.GetCharaExpToLevel( exp, maxLevel ) >= maxLevel )
			{
				bar.value = 1.0f;
				return;
			}
			int[] gauge = dd_DataPool.root.GetNextExpAndNowExp( exp );
			bar.value = (float)gauge[1] / (float)gauge[0];
		}

		/// <summary>
		/// Shows one star per awakening the character can reach, lit up to its awakening.
		/// </summary>
		public static void SetParamAwake( GameObject[] stars, chara_t chara, staticdata.chara sdChara )
		{
			for( int i = 0; i < stars.Length; i++ )
			{
				if( i < sdChara.awake_limit )
				{
					stars[i].SetActive( true );
					stars[i].GetComponent<UISprite>().spriteName = ( i < chara.awake ) ? "icon_awakening" : "icon_awakening_sitaji";
				}
				else
				{
					stars[i].SetActive( false );
				}
			}
		}
	}
}
