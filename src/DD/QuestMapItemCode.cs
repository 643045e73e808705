namespace DD {
	/// <summary>
	/// Effects of map items on the current floor, carried out by UIBridge.mapItemEffect.
	/// </summary>
	public enum QuestMapItemCode {
		FLOOR_SEE_ALL_MAP,
		FLOOR_SHOW_ENEMIES,
		FLOOR_SHOW_ITEMS,
		FLOOR_SHOW_ALL_MAP_ENEMIES_ITEMS,
		FLOOR_AFFECT_SLOW_TO_ALL_ENEMIES,
		FLOOR_WARP_TO_SOMEWHERE,
	}
}
