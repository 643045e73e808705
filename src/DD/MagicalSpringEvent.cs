/*
 * How a magical spring dialog ended, passed to UseMagicalSpringCallback.
 */
namespace DD {
	public enum MagicalSpringEvent {
		CLOSE,
		USED,
	}
}
