namespace DD {
	/// <summary>
	/// Path finder held by MazePath; MazePath searches nothing yet, so it has no members of its own.
	/// </summary>
	public class AStarPathFinder {
	}
}
