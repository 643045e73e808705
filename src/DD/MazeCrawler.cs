/*
 * Steers one crawler through maze cells, one decision per MakeNextPos call, and registers it with
 * a shared MazeMarker so crawlers avoid each other's cells; needMove becomes true only when a call
 * advanced to a neighbour cell.
 */
using UnityEngine;

namespace DD {
	public class MazeCrawler : ICrawler {
		
		protected MazeCell mMaze;
		protected MazeMarker mMarking;
		protected int mDirection;
		protected bool mNextIsReady;
		protected GameObject mGameObject;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="maze"></param>
		/// <param name="marking"></param>
		public MazeCrawler( MazeCell maze, MazeMarker marking ) {
			mMaze = maze;
			mMarking = marking;
			marking.AddCrawler( this );
		}

		public void MakeNextPos() {
			mNextIsReady = false;
			// With walls on both sides, the crawler goes straight if that way is open and
			// unoccupied; otherwise it reverses in place, where (1 + 2) & 3 turns direction 1 into
			// 3.
			if( mMaze.hasWall( mDirection+1 ) && mMaze.hasWall( mDirection-1 ) ) {
				//				  ? >
				//				 ooo
				// 死角 通路のみの時。
				if( !mMaze.hasWall( mDirection ) && mMarking.IsFreeCell( this, mDirection ) ) {
					mMaze = mMaze.nextCell( mDirection );
					mNextIsReady = true;
				} else if( !mMaze.hasWall( mDirection + 2 ) && mMarking.IsFreeCell( this, mDirection + 2 ) ) {
					mDirection = (mDirection + 2) & 3;
				}
			} else {
				// 壁際での動作
				float r = Random.value;
				if( r < 0.2f && !mMaze.hasWall( mDirection + 1 ) ) {
					mDirection = ( mDirection + 1 ) & 3;
					return;
				}
				// Subtracting 0.2 makes the second test cover r below 0.4, or below 0.2 when the
				// first turn was walled; a turn to (0 - 1) & 3 gives direction 3.
				r -= 0.2f;
				if( r < 0.2f && !mMaze.hasWall( mDirection - 1 ) ) {
					mDirection = ( mDirection - 1 ) & 3;
					return;
				}
				if( !mMaze.hasWall( mDirection ) && mMarking.IsFreeCell( this, mDirection ) ) {
					mMaze = mMaze.nextCell( mDirection );
					mNextIsReady = true;
				}
			}
		}



		// ICrawler
		public int posx {
			get { return mMaze.addressX; }
		}

		public int posy {
			get { return mMaze.addressY; }
		}

		public bool needMove {
			get { return mNextIsReady; }
		}

		public int direction {
			get { return mDirection; }
		}

		public GameObject viewObject {
			get {
				return mGameObject;
			}
			set {
				mGameObject = value;
			}
		}

	}


}
