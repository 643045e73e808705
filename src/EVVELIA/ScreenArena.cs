using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The arena lobby (ARENA_SCREEN). The other arena screens use its sprite name helpers.
	/// </summary>
	public class ScreenArena : ScreenBase
	{
		/// <summary>
		/// The ordinal suffix sprite shown after a rank number: prefix + "st", "nd", "rd" or "th",
		/// e.g. 1 gives "st", 12 gives "th" and 22 gives "nd".
		/// </summary>
		public static string GetRankingTextSpriteName( int rank, string prefix )
		{
			string suffix = "th";
			if( rank % 100 < 11 || rank % 100 > 13 )
			{
				switch( rank % 10 )
				{
				case 1:
					suffix = "st";
					break;
				case 2:
					suffix = "nd";
					break;
				case 3:
					suffix = "rd";
					break;
				}
			}
			return prefix + suffix;
		}

		/// <summary>
		/// The emblem sprite of an arena reward grade, e.g. grade 0 gives "arena_grade_01".
		/// </summary>
		public static string GetGradeSpriteName( int grade )
		{
			return "arena_grade_" + ( grade + 1 ).ToString( "D2" );
		}
	}
}
