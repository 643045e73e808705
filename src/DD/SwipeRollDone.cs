/*
 * Called when a swipe roll ends, carrying the power of the swipe.
 */
namespace DD
{
	public delegate void SwipeRollDone(float power);
}
