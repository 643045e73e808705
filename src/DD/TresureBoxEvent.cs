/*
 * Treasure box outcomes: closed, item got, or monster encountered.
 */
namespace DD {
	public enum TresureBoxEvent {
		CLOSE,
		GET_ITEM,
		ENCOUNT_MONSTER,
	}
}
