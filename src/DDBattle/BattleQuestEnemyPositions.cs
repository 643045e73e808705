/*
 * Three parallel tables of enemy placements, indexed by enemy count. Entry n lists the x, y and z
 * values for each of n enemies, and entry 0 repeats entry 1: one enemy at x 0, y -215, z 0.
 */
namespace DDBattle
{
	internal class BattleQuestEnemyPositions
	{
		public static int[][] posxlists = new int[][]
		{
			new int[1],
			new int[1],
			new int[]
			{
				-106,
				106
			},
			new int[]
			{
				-213,
				0,
				213
			},
			new int[]
			{
				-106,
				106,
				-213,
				213
			},
			new int[]
			{
				-106,
				106,
				-213,
				0,
				213
			}
		};
		/// <summary>
		/// Entries 4 and 5 split into two rows: the first two enemies sit at y -140 and x -106 and
		/// 106, and the rest sit at y -215 further out.
		/// </summary>
		public static int[][] posylists = new int[][]
		{
			new int[]
			{
				-215
			},
			new int[]
			{
				-215
			},
			new int[]
			{
				-215,
				-215
			},
			new int[]
			{
				-215,
				-215,
				-215
			},
			new int[]
			{
				-140,
				-140,
				-215,
				-215
			},
			new int[]
			{
				-140,
				-140,
				-215,
				-215,
				-215
			}
		};
		public static int[][] poszlists = new int[][]
		{
			new int[1],
			new int[1],
			new int[]
			{
				0,
				1
			},
			new int[]
			{
				2,
				0,
				1
			},
			new int[]
			{
				3,
				2,
				0,
				1
			},
			new int[]
			{
				4,
				3,
				2,
				0,
				1
			}
		};
	}
}
