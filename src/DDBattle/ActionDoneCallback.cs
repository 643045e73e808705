/*
 * Callback with no arguments or result, run when an action is done.
 */
namespace DDBattle
{
	public delegate void ActionDoneCallback();
}
