/*
 * A maze grid of MazeCell read by x and y, with start and goal cells and positions.
 */
namespace DD {
	public interface IMaze {
		int width { get; }
		int height { get; }
		MazeCell this[ int x, int y ] { get; }
		int startPosX { get; set; }
		int startPosY { get; set; }
		int startDirection { get; }
		MazeCell startCell { get; }
		int endPosX { get; }
		int endPosY { get; }
		MazeCell goalCell { get; }
	}
}
