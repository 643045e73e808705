/*
 * Callback with no arguments or result, signalling that a slot action is done.
 */
namespace DD
{
	public delegate void SlotActionDone();
}
