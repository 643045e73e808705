using System.Collections.Generic;

namespace DD {
	/// <summary>
	/// Digs a maze out of a fully walled width x height grid (depth-first "dig" method), drawing every choice from
	/// the floor's XorShiftRnd, so the same seeds always give the same layout and the saved cell indices fit again.
	/// Every cell is dug, so every cell can be reached from the start. Altars, springs and chests block the step
	/// into their cell, so their cells are left as dead ends wherever the map allows, and the goal is chosen among
	/// the cells that can be walked to from the start without passing one.
	/// </summary>
	public class DigMaze : IMaze {

		private static readonly int[] DX = { 0, 1, 0, -1 };
		private static readonly int[] DY = { -1, 0, 1, 0 };

		private readonly MazeCell[,] mGrid;
		private readonly int mWidth;
		private readonly int mHeight;
		private readonly int mStartDirection;
		private readonly int mEndPosX;
		private readonly int mEndPosY;

		public DigMaze( int width, int height, EVVELIA.XorShiftRnd rnd, map_export_attribute_t[] mapAttr, int portalOffset ) {
			mWidth = width;
			mHeight = height;
			mGrid = new MazeCell[ width, height ];
			for( int y = 0; y < height; y++ ) {
				for( int x = 0; x < width; x++ ) {
					mGrid[ x, y ] = new MazeCell( x, y, mGrid, MazeCell.BIT_WALL_MASK );
				}
			}

			bool[,] isStop = new bool[ width, height ];
			int passageCount = width * height;
			if( mapAttr != null ) {
				foreach( map_export_attribute_t attr in mapAttr ) {
					mGrid[ attr.x, attr.y ].attr = attr;
					if( IsStopGimmick( attr.gimmick_type ) && !isStop[ attr.x, attr.y ] ) {
						isStop[ attr.x, attr.y ] = true;
						passageCount--;
					}
				}
			}
			// A floor made only of objects is dug as it is.
			if( passageCount == 0 ) {
				isStop = new bool[ width, height ];
			}

			// The dig starts, and the player starts, on a random cell of the largest stretch of passage cells.
			List<MazeCell> area = LargestPassageArea( isStop );
			MazeCell start = area[ rnd.nextInt( area.Count ) ];
			startPosX = start.addressX;
			startPosY = start.addressY;

			Dig( start, rnd, isStop );

			MazeCell goal = PickGoal( start, isStop, portalOffset );
			mEndPosX = goal.addressX;
			mEndPosY = goal.addressY;

			MazeCell.FixPirror( mGrid );
			mStartDirection = start.FirstOpenDirection() & 3;
		}

		/// <summary>
		/// Altar, spring, chest and locked chest.
		/// </summary>
		private static bool IsStopGimmick( int gimmickType ) {
			return gimmickType == 1 || gimmickType == 2 || gimmickType == 4 || gimmickType == 5;
		}

		private bool InGrid( int x, int y ) {
			return x >= 0 && x < mWidth && y >= 0 && y < mHeight;
		}

		private void OpenWall( MazeCell cell, int dir ) {
			MazeCell next = mGrid[ cell.addressX + DX[ dir ], cell.addressY + DY[ dir ] ];
			cell.wallFlags &= ~( 1 << dir );
			next.wallFlags &= ~( 1 << ( ( dir + 2 ) & 3 ) );
		}

		/// <summary>
		/// Passage cells connected to each other without going through an object cell; the largest such stretch,
		/// in row order.
		/// </summary>
		private List<MazeCell> LargestPassageArea( bool[,] isStop ) {
			bool[,] seen = new bool[ mWidth, mHeight ];
			List<MazeCell> largest = new List<MazeCell>();
			for( int y = 0; y < mHeight; y++ ) {
				for( int x = 0; x < mWidth; x++ ) {
					if( isStop[ x, y ] || seen[ x, y ] ) continue;
					List<MazeCell> area = new List<MazeCell>();
					seen[ x, y ] = true;
					area.Add( mGrid[ x, y ] );
					for( int i = 0; i < area.Count; i++ ) {
						for( int d = 0; d < 4; d++ ) {
							int nx = area[ i ].addressX + DX[ d ];
							int ny = area[ i ].addressY + DY[ d ];
							if( InGrid( nx, ny ) && !isStop[ nx, ny ] && !seen[ nx, ny ] ) {
								seen[ nx, ny ] = true;
								area.Add( mGrid[ nx, ny ] );
							}
						}
					}
					if( area.Count > largest.Count ) {
						largest = area;
					}
				}
			}
			return largest;
		}

		/// <summary>
		/// Depth-first dig: from the cell on top of the stack, break into a random undug neighbour. An object cell is
		/// dug into but not out of, so it stays a dead end. Only when undug cells are left that no passage reaches
		/// is the dig carried on through an object cell.
		/// </summary>
		private void Dig( MazeCell start, EVVELIA.XorShiftRnd rnd, bool[,] isStop ) {
			bool[,] joined = new bool[ mWidth, mHeight ];
			int rest = mWidth * mHeight - 1;
			Stack<MazeCell> stack = new Stack<MazeCell>();
			int[] dirs = new int[ 4 ];
			joined[ start.addressX, start.addressY ] = true;
			stack.Push( start );
			while( rest > 0 ) {
				if( stack.Count == 0 ) {
					stack.Push( FindOpenableStop( isStop, joined ) );
				}
				MazeCell cell = stack.Peek();
				int n = 0;
				for( int d = 0; d < 4; d++ ) {
					int nx = cell.addressX + DX[ d ];
					int ny = cell.addressY + DY[ d ];
					if( InGrid( nx, ny ) && !joined[ nx, ny ] ) {
						dirs[ n++ ] = d;
					}
				}
				if( n == 0 ) {
					stack.Pop();
					continue;
				}
				int dir = dirs[ rnd.nextInt( n ) ];
				OpenWall( cell, dir );
				MazeCell next = mGrid[ cell.addressX + DX[ dir ], cell.addressY + DY[ dir ] ];
				joined[ next.addressX, next.addressY ] = true;
				rest--;
				if( !isStop[ next.addressX, next.addressY ] ) {
					stack.Push( next );
				}
			}
		}

		private MazeCell FindOpenableStop( bool[,] isStop, bool[,] joined ) {
			for( int y = 0; y < mHeight; y++ ) {
				for( int x = 0; x < mWidth; x++ ) {
					if( !isStop[ x, y ] || !joined[ x, y ] ) continue;
					for( int d = 0; d < 4; d++ ) {
						int nx = x + DX[ d ];
						int ny = y + DY[ d ];
						if( InGrid( nx, ny ) && !joined[ nx, ny ] ) {
							return mGrid[ x, y ];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The goal is the passage cell farthest from the start; the portal offset moves it that many steps back
		/// toward the start, never onto the start itself.
		/// </summary>
		private MazeCell PickGoal( MazeCell start, bool[,] isStop, int portalOffset ) {
			MazeCell[,] parent = new MazeCell[ mWidth, mHeight ];
			bool[,] seen = new bool[ mWidth, mHeight ];
			Queue<MazeCell> queue = new Queue<MazeCell>();
			MazeCell farthest = start;
			seen[ start.addressX, start.addressY ] = true;
			queue.Enqueue( start );
			while( queue.Count > 0 ) {
				MazeCell cell = queue.Dequeue();
				farthest = cell;
				for( int d = 0; d < 4; d++ ) {
					if( cell.hasWall( d ) ) continue;
					int nx = cell.addressX + DX[ d ];
					int ny = cell.addressY + DY[ d ];
					if( seen[ nx, ny ] || isStop[ nx, ny ] ) continue;
					seen[ nx, ny ] = true;
					parent[ nx, ny ] = cell;
					queue.Enqueue( mGrid[ nx, ny ] );
				}
			}
			MazeCell goal = farthest;
			for( int i = 0; i < portalOffset; i++ ) {
				MazeCell back = parent[ goal.addressX, goal.addressY ];
				if( back == null || back == start ) break;
				goal = back;
			}
			return goal;
		}


		#region IMaze

		public int width { get { return mWidth; } }

		public int height { get { return mHeight; } }

		public MazeCell this[ int x, int y ] { get { return mGrid[ x, y ]; } }

		public int startPosX { get; set; }

		public int startPosY { get; set; }

		public int startDirection { get { return mStartDirection; } }

		public MazeCell startCell { get { return mGrid[ startPosX, startPosY ]; } }

		public int endPosX { get { return mEndPosX; } }

		public int endPosY { get { return mEndPosY; } }

		public MazeCell goalCell { get { return mGrid[ mEndPosX, mEndPosY ]; } }

		#endregion
	}
}
