using System.Collections.Generic;

namespace DDBattle
{
	/// <summary>
	/// One encounter of the battle log sent with Quest/endQuest and Quest/nextFloor: the formation
	/// fought and every hit's damage dealt by each side, in order.
	/// </summary>
	public class AccumData
	{
		public int form_idx;
		public List<int> player_damage;
		public List<int> enemy_damage;

		public AccumData()
		{
			player_damage = new List<int>();
			enemy_damage = new List<int>();
		}

		public AccumData(int formIdx) : this()
		{
			form_idx = formIdx;
		}
	}
}
