using DDBattle;

namespace DD {
	/// <summary>
	/// What dungeon objects, items and skills may do to the party and the map (implemented by UIBridge).
	/// </summary>
	public interface IDungeonDataControle {
		void addHP( int value );
		void addDamage( int value );
		void addSkillLimitCount( int val );
		void addSkillLimitCount( int val, int index );
		void addPoisonStatusAll( int poisonTurns );
		void AttachBadStatusAll( int def_buff_param );
		void DetachBadStatusAll( int def_buff_param );
		void mapItemEffect( QuestMapItemCode code );
		map_obj MapCellObjectConsume();
		void MapCellObjectConsumeCancel();
		map_export_attribute_t getNextAttribute();
		void SpawnEnemies( int count );
		void UpdateCharaData();
	}
}
