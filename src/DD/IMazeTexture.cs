/*
 * Builds a maze texture, draws single cells into it, and renders a view ahead from a cell.
 */
using UnityEngine;

namespace DD {
	public interface IMazeTexture {
		int cellSize { get; }
		void BuildFullMaze();
		void BuildWellKnownMaze();
		void DrawCell( MazeCell cell );
		Texture2D ShowForward( MazeCell cell, int direction, int times );
		Texture2D texture { get; }
	}
}
