/*
 * Three named altar event values, numbered zero to two in declaration order.
 */
namespace DD {
	public enum AltarEvent {
		CLOSE,
		USED,
		ENCOUNT_MONSTER,
	}
}
