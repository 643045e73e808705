/*
 * Holds a start and goal cell with a fresh AStarPathFinder; the constructor only stores them.
 */
using UnityEngine;

namespace DD {
	public class MazePath {

		protected AStarPathFinder mAspf;
		protected MazeCell mStart;
		protected MazeCell mGoal;

		bool mIsSuccess;

		public MazePath( MazeCell start, MazeCell end ) {
			mAspf = new AStarPathFinder();
			mStart = start;
			mGoal = end;
		}
	}

}
