/*
 * Callback with no arguments or result, for when a skill invocation completes.
 */
namespace DD
{
	public delegate void SkillInvokeActionDone();
}
