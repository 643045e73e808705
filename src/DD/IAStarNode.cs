namespace DD {
	/// <summary>
	/// Marks a node that AStarPathFinder can search over.
	/// </summary>
	public interface IAStarNode {
	}
}
