/*
 * This crawler prefers turning to direction+1 and stepping, then going straight, then turning to
 * direction-1 and stepping if it can.
 */
using UnityEngine;

namespace DD {
	public class MazeRightCrawler : MazeCrawler, ICrawler {

		public MazeRightCrawler( MazeCell maze, MazeMarker marking ) : base( maze, marking ) {

		}
		
		/// <summary>
		/// This method hides the base method rather than overriding it, so calls through a
		/// MazeCrawler-typed reference run the base version.
		/// </summary>
		public new void MakeNextPos() {
			mNextIsReady = false;
			if( !mMaze.hasWall( mDirection + 1 ) && mMarking.IsFreeCell( this, mDirection + 1 ) ) {
				mDirection = ( mDirection + 1 ) & 3;
				mMaze = mMaze.nextCell( mDirection );
				mNextIsReady = true;
			} else if( !mMaze.hasWall( mDirection ) && mMarking.IsFreeCell( this, mDirection ) ) {
				mMaze = mMaze.nextCell( mDirection );
				mNextIsReady = true;
			} else {
				mDirection = ( mDirection - 1 ) & 3;
				if( !mMaze.hasWall( mDirection ) && mMarking.IsFreeCell( this, mDirection ) ) {
					mMaze = mMaze.nextCell( mDirection );
					mNextIsReady = true;
				}
			}
		}


	}
}
