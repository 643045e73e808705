using System.Collections.Generic;

namespace DDBattle
{
	/// <summary>
	/// Collects the damage of every hit of a quest, one record per encounter: MazeBuilder cleans
	/// it when a map is set up and opens a record before each battle, the battle view adds each
	/// hit, and the quest end sends GetLog.
	/// </summary>
	public static class AttackLog
	{
		private static List<AccumData> _log = new List<AccumData>();
		private static AccumData _current = null;

		public static void Clean()
		{
			_log.Clear();
			_current = null;
		}

		public static void Encount(int formationIndex)
		{
			_current = new AccumData(formationIndex);
			_log.Add(_current);
		}

		public static void Add(bool playerSide, int dmg)
		{
			// A hit before any encounter opens a record with no formation (-1).
			if (_current == null)
			{
				Encount(-1);
			}
			if (playerSide)
			{
				_current.player_damage.Add(dmg);
			}
			else
			{
				_current.enemy_damage.Add(dmg);
			}
		}

		public static AccumData[] GetLog()
		{
			return _log.ToArray();
		}
	}
}
