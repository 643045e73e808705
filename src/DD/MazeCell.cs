/*
 * Represents one cell of a rectangular maze grid. A single wallFlags integer packs wall bits,
 * corner bits named Pirror, a block bit and a visited bit, and the cell keeps a reference to the
 * whole [x,y] grid so it can look up its neighbors. Neighbor lookups outside the grid return the
 * shared NOTHING cell instead of throwing. The cell also tracks the map objects placed on it
 * through attr and map_export_list_index, and keeps that index in step with the save data in
 * DataDungeon.root. Static FixPirror and the visited-flag import/export methods work across the
 * whole grid reached through self.
 */
using UnityEngine;


namespace DD {
	/// <summary>
	/// Implements IAStarNode; grid position is fixed at construction, while wallFlags, the object
	/// index and unuseFlag change during play.
	/// </summary>
	public class MazeCell : IAStarNode {


		#region constants. directions

		/// <summary>
		/// 地図の向き(北が0番)
		/// </summary>
		public const int DIR_NORTH = 0;
		public const int DIR_EAST = 1;
		public const int DIR_SOUTH = 2;
		public const int DIR_WEST = 3;
		/// <summary>
		/// The direction methods reduce their argument with &amp; 3 rather than this mask.
		/// </summary>
		public const int DIR_MASK = 0xf;

		#endregion




		#region constants. direction to bit

		/// <summary>
		/// 地図の向きを示す1byteのint値
		/// </summary>
		public const int BIT_WALL_NORTH = 0x1;
		/// <summary>
		/// Bits 0 to 3 follow DIR_NORTH to DIR_WEST, so bit (1 &lt;&lt; dir) is the wall for
		/// direction dir. hasWall, FirstOpenDirection and wallCount all rely on this mapping.
		/// </summary>
		public const int BIT_WALL_EAST = 0x2;
		public const int BIT_WALL_SOUTH = 0x4;
		public const int BIT_WALL_WEST = 0x8;
		/// <summary>
		/// Equals 0xF, the same mask that wallBits applies.
		/// </summary>
		public const int BIT_WALL_MASK = BIT_WALL_NORTH | BIT_WALL_EAST | BIT_WALL_SOUTH | BIT_WALL_WEST;



		/// <summary>
		/// 鏡を北東に向けて配置されているか
		/// </summary>
		public const int BIT_PIRROR_NE = 0x10;

		/// <summary>
		/// 鏡を北西に向けて配置されているか
		/// </summary>
		public const int BIT_PIRROR_NW = 0x20;

		/// <summary>
		/// 鏡を南東に向けて配置されているか
		/// </summary>
		public const int BIT_PIRROR_SE = 0x40;

		/// <summary>
		/// 鏡を南西に向けて配置されているか
		/// </summary>
		public const int BIT_PIRROR_SW = 0x80;



		/// <summary>
		/// 通路が無い所か
		/// </summary>
		public const int BIT_BLOCK = 0x100;

		/// <summary>
		/// 過去に足を踏み入れた所か
		/// </summary>
		public const int BIT_WELLKNOWN = 0x200;




		#endregion




		#region definations. 

		#region マップオブジェクト


		/// <summary>
		/// Values of map_obj.type; IsFixedEnemy and AddForceEnemySpawn use ID_ENEMY_NOTMOVE.
		/// </summary>
		public const int ID_NOTHING				= 0;
		public const int ID_RECOVER_HP			= 1;
		public const int ID_RECOVER_SKILL		= 2;
		public const int ID_ITEM				= 3;
		public const int ID_ENEMY				= 4;
		public const int ID_STONE				= 5;
		public const int ID_PARALYZE			= 6;
		public const int ID_CURSE				= 7;
		public const int ID_POISON				= 8;
		public const int ID_FLOOR_ENEMY			= 9;
		public const int ID_RECOVER_STATE		= 10;
		public const int ID_DAMAGE				= 11;
		public const int ID_DAMAGE_LOOP			= 12;
		public const int ID_TREASURE_LOCKED		= 13;
		public const int ID_ENEMY_MOVE			= 14;
		public const int ID_ENEMY_NOTMOVE		= 15;


		#endregion





		#region gimmick_type

		/// <summary>
		/// gimmickType returns this when the cell is used up or has no remaining objects.
		/// Elsewhere, raw gimmick_type values 1, 2, 4, 5 and 6 are tested as plain numbers.
		/// </summary>
		public const int GIMMICK_NONE = 0;
		#endregion


		#endregion



		/// <summary>
		/// Holds every flag bit defined above. FixPirror sets and clears the Pirror bits in this
		/// field directly.
		/// </summary>
		internal int wallFlags;
		/// <summary>
		/// このMazeが所属するアレイへの参照・・・っていうか全次元に関する種類依存チェック以外はほぼMazeの責任。わりと便利なのでラッピングはしないことにした
		/// </summary>
		internal MazeCell[,] self;


		/// <summary>
		/// マップ属性
		/// </summary>
		public map_export_attribute_t attr;

		/// <summary>
		/// プレイヤーが2-3-4周目とすれば、attrにはその数分のエントリが存在するので、それへのインデックス。
		/// </summary>
		public uint map_export_list_index;


		/// <summary>
		/// セルの状態
		/// </summary>
		public bool unuseFlag;






		/// <summary>
		/// パズルでいうアドレスにあたる。コンポーネント化したら委任で経由させるのもいいかも。
		/// </summary>
		public readonly int addressX;
		public readonly int addressY;



		/// <summary>
		/// Used only to build NOTHING: it has no grid and no walls, and its address is 0,0.
		/// </summary>
		protected MazeCell() {
			wallFlags = 0;
			self = null;
		}

		/// <summary>
		/// The wall argument is stored as-is, so it can carry any of the flag bits, not only walls.
		/// </summary>
		public MazeCell( int ax, int ay, MazeCell[,] owner, int wall ) {
			addressX = ax;
			addressY = ay;
			self = owner;
			wallFlags = wall;
		}




		/// <summary>
		/// The sentinel the indexer returns off-grid. Its self is null, so all its neighbors are
		/// NOTHING too, and every flag on it reads false.
		/// </summary>
		public static MazeCell NOTHING = new MazeCell();



		/// <summary>
		/// Counts set bits with parallel sums over 2, 4, 8 and more bits. For example, 0b1011
		/// becomes 3. The final &amp; 0x3f keeps results up to 32.
		/// </summary>
		private static int bitsCount( int x ) {
			x -= ( x >> 1 ) & 0x55555555;
			x = ( ( x >> 2 ) & 0x33333333 ) + ( x & 0x33333333 );
			x = ( x >> 4 ) + x & 0x0f0f0f0f;
			x += x >> 8;
			x += x >> 16;
			return x & 0x3f;
		}


		/// <summary>
		/// x &amp; -x keeps only the lowest set bit, and subtracting 1 turns on every bit below it.
		/// For example, 8 becomes 7, which has 3 bits, so the result is 3; x = 0 gives 32.
		/// </summary>
		private static int trailingZeroCount( int x ) {
			return bitsCount( ( x & -x ) - 1 );
		}




		/// <summary>
		/// True only when attr and its objects exist and the current index still points inside the
		/// array.
		/// </summary>
		private bool attrListNotEmpty() {
			return (
				attr != null &&
				attr.objects != null &&
				attr.objects.Length > map_export_list_index
			);
		}



		/// <summary>
		/// ギミックタイプ
		/// </summary>
		public int gimmickType {
			get {
				// A cell marked unused reports no gimmick even if objects remain. An index past
				// the last object also gives GIMMICK_NONE.
				if ( unuseFlag || !attrListNotEmpty() ) {
					return GIMMICK_NONE;
				}
				else {
					return attr.gimmick_type;
				}
			}
		}



		/// <summary>
		/// 探索判定でイベントを消化した時に使う
		/// </summary>
		public bool ConsumeObject() {
			// Moves on to the next object and writes the new index into the save data at
			// [addressX][addressY]. It returns false once no object is left.
			map_export_list_index += 1;
			DataDungeon.root._saveProgressData._mapAttrCount[ addressX ][ addressY ] = (int) map_export_list_index;
			return attrListNotEmpty();
		}


		/// <summary>
		/// 探索判定でイベントを消化した後にやっぱりダメだわーってなった時戻す
		/// </summary>
		public void ConsumeObjectCancel() {
			// Undoes ConsumeObject and writes the index back to the save data at the same slot.
			map_export_list_index -= 1;
			if ( map_export_list_index < 0 )
				map_export_list_index = 0;

			DataDungeon.root._saveProgressData._mapAttrCount[ addressX ][ addressY ] = (int) map_export_list_index;
		}


		/// <summary>
		/// 消化済みイベントの場合呼びましょう
		/// </summary>
		public void AddUnusePos() {
			// The save data stores -1 for an unused cell, not an index.
			unuseFlag = true;
			DataDungeon.root._saveProgressData._mapAttrCount[ addressX ][ addressY ] = -1;
		}





		/// <summary>
		/// 直近のマップオブジェクト
		/// </summary>
		public map_obj topMapObj {
			// Returns the object at the current index, or null when there is no attr or all
			// objects have been consumed. It does not look at unuseFlag.
			get {
				if ( attr == null ) {
					return null;
				}
				else if ( attrListNotEmpty() ) {
					return attr.objects[ map_export_list_index ];
				}
				else {
					return null;
				}
			}
		}




		/// <summary>
		/// 強制エンカウントか
		/// </summary>
		public bool IsFixedEnemy() {
			int gtype = gimmickType;
			// gimmickType can only return 6 when attrListNotEmpty holds, so indexing objects here
			// stays within range.
			if ( gtype == 6 && attr.objects[ map_export_list_index ].type == ID_ENEMY_NOTMOVE ) {
				return true;
			}
			return false;
		}




		/// <summary>
		/// 宝箱有り(ロック箱含む)か
		/// </summary>
		public bool IsTreasure() {
			int gtype = gimmickType;

			// Raw values 4 and 5 both count as a treasure; gimmickType already returns none for
			// used-up or empty cells.
			if ( gtype == 4 || gtype == 5 ) {
				return true;
			}
			else {
				return false;
			}
		}





		/// <summary>
		/// 空っぽの宝箱か
		/// </summary>
		public bool IsTreasureEmpty() {
			if ( attr == null )
				return false;

			// max_gtype is the stored type, read whether or not anything remains. gtype is the
			// effective type, so empty means the stored type is a treasure but nothing is left.
			// For example, stored 4 with all objects consumed gives true.
			int max_gtype = attr.gimmick_type;
			int gtype = gimmickType;

			if ( max_gtype == 4 || max_gtype == 5 ) {
				if ( gtype == GIMMICK_NONE ) {
					return true;
				}
			}

			return false;
		}





		/// <summary>
		/// 空の祭壇か
		/// </summary>
		public bool IsAlterEmpty() {
			if ( attr == null ) {
				return false;
			}

			int max_gtype = attr.gimmick_type;
			int gtype = gimmickType;

			// Same test as IsTreasureEmpty, but for raw type 1.
			if ( max_gtype == 1 ) {
				if ( gtype == GIMMICK_NONE ) {
					return true;
				}
			}

			return false;
		}




		/// <summary>
		/// 空の湧き水か
		/// </summary>
		public bool IsSpringEmpty() {
			if ( attr == null ) {
				return false;
			}

			int max_gtype = attr.gimmick_type;
			int gtype = gimmickType;
			// Same test, for raw type 2.
			if ( max_gtype == 2 ) {
				if ( gtype == GIMMICK_NONE ) {
					return true;
				}
			}

			return false;
		}










		public int GetGraID() {
			// int.Parse throws when gra is not a decimal integer.
			return int.Parse( attr.gra );
		}



		/// <summary>
		/// Converts any off-grid position, and any cell with no grid, into NOTHING, so neighbor
		/// chains never go out of bounds.
		/// </summary>
		protected MazeCell this[ int x, int y ] {
			get {
				if ( self == null )
					return NOTHING;

				if ( x < 0 || x >= mapWidth )
					return NOTHING;

				if ( y < 0 || y >= mapHeight )
					return NOTHING;

				return self[ x, y ];
			}
		}

		public MazeCell nextCell( int direction ) {
			// Direction & 3 wraps the value: 4 gives north, and -1 gives 3, which is west.
			switch ( direction & 3 ) {
				case DIR_NORTH:
					return northCell;
				case DIR_EAST:
					return eastCell;
				case DIR_SOUTH:
					return southCell;
				default:
					return westCell;
			}
		}


		/// <summary>
		/// y grows toward the south, so north is addressY - 1.
		/// </summary>
		protected MazeCell eastCell { get { return this[ addressX + 1, addressY ]; } }

		protected MazeCell southCell { get { return this[ addressX, addressY + 1 ]; } }

		protected MazeCell westCell { get { return this[ addressX - 1, addressY ]; } }

		protected MazeCell northCell { get { return this[ addressX, addressY - 1 ]; } }

		/// <summary>
		/// Diagonal neighbors exist only for the corner checks in FixPirror.
		/// </summary>
		protected MazeCell northWestCell { get { return this[ addressX - 1, addressY - 1 ]; } }

		protected MazeCell northEastCell { get { return this[ addressX + 1, addressY - 1 ]; } }


		/// <summary>
		/// Each accessor tests a single bit of wallFlags.
		/// </summary>
		public bool hasSouthWall { get { return ( ( wallFlags & BIT_WALL_SOUTH ) != 0 ); } }

		public bool hasNorthWall { get { return ( ( wallFlags & BIT_WALL_NORTH ) != 0 ); } }

		public bool hasEastWall { get { return ( ( wallFlags & BIT_WALL_EAST ) != 0 ); } }

		public bool hasWestWall { get { return ( ( wallFlags & BIT_WALL_WEST ) != 0 ); } }


		/// <summary>
		/// isBlock and isWellKnown read bits 0x100 and 0x200, which sit above the wall and corner
		/// bits.
		/// </summary>
		public bool isBlock { get { return ( ( wallFlags & BIT_BLOCK ) != 0 ); } }

		public bool isWellKnown { get { return ( ( wallFlags & BIT_WELLKNOWN ) != 0 ); } }


		public bool hasSouthEastPirror { get { return ( ( wallFlags & BIT_PIRROR_SE ) != 0 ); } }

		public bool hasSouthWestPirror { get { return ( ( wallFlags & BIT_PIRROR_SW ) != 0 ); } }

		public bool hasNorthEastPirror { get { return ( ( wallFlags & BIT_PIRROR_NE ) != 0 ); } }

		public bool hasNorthWestPirror { get { return ( ( wallFlags & BIT_PIRROR_NW ) != 0 ); } }


		/// <summary>
		/// このセルを踏んだことにする
		/// </summary>
		public void SetWellKnown() {
			// Only sets the bit; nothing in this class clears it.
			wallFlags |= BIT_WELLKNOWN;
		}


		/// <summary>
		/// Runs in two passes over the grid. The first pass gives each non-block cell the corner
		/// bits at both ends of every wall it has. The second pass clears a corner bit when a
		/// neighboring cell already claims the same grid point.
		/// </summary>
		public static void FixPirror( MazeCell[,] amc ) {
			int mapWidth = amc.GetLength( 0 );
			// The grid is indexed [x,y], so dimension 0 is the width.
			int mapHeight = amc.Length / mapWidth;

			for ( int y = 0; y < mapHeight; y++ ) {
				for ( int x = 0; x < mapWidth; x++ ) {
					MazeCell c = amc[ x, y ];
					// Block cells get no corner bits from the first pass, but the second pass
					// still visits them.
					if ( c.isBlock )
						continue;

					// For example, a cell with south and east walls gets SW, SE and NE.
					int h = 0;

					if ( c.hasSouthWall ) {
						h |= BIT_PIRROR_SW | BIT_PIRROR_SE;
					}
					if ( c.hasNorthWall ) {
						h |= BIT_PIRROR_NE | BIT_PIRROR_NW;
					}

					if ( c.hasEastWall ) {
						h |= BIT_PIRROR_NE | BIT_PIRROR_SE;
					}
					if ( c.hasWestWall ) {
						h |= BIT_PIRROR_SW | BIT_PIRROR_NW;
					}
					c.wallFlags |= h;

				}
			}

			// Clearing happens in place in row-major order, so bits already cleared on cells to
			// the west and north affect the checks on later cells. SE bits are never cleared.
			for ( int y = 0; y < mapHeight; y++ ) {
				for ( int x = 0; x < mapWidth; x++ ) {
					MazeCell c = amc[ x, y ];
					// 南/西が北/東壁(存在が決は南/西行き、あって無いモノとする)

					if ( c.hasNorthWestPirror ) {
						// The NW corner is the same point as the west cell's NE, the north cell's
						// SW and the north-west cell's SE; if any of those holds it, this cell
						// drops its own.
						if (
							c.westCell.hasNorthEastPirror ||
							c.northCell.hasSouthWestPirror ||
							c.northWestCell.hasSouthEastPirror
						) {
							c.wallFlags &= ~BIT_PIRROR_NW;
						}
					}
					if ( c.hasSouthWestPirror ) {
						// The SW corner is shared with the west cell's SE.
						if ( c.westCell.hasSouthEastPirror ) {
							c.wallFlags &= ~BIT_PIRROR_SW;
						}
					}

					// 南/西が北/東壁(存在が決は南/西行き、あって無いモノとする)
					if ( c.hasNorthEastPirror ) {
						// The NE corner is shared with the north cell's SE and the north-east
						// cell's SW.
						if (
							c.northCell.hasSouthEastPirror ||
							c.northEastCell.hasSouthWestPirror
						) {
							c.wallFlags &= ~BIT_PIRROR_NE;
						}
					}
				}
			}
			return;
		}




		/// <summary>
		/// Reduces direction with &amp; 3 the same way nextCell does.
		/// </summary>
		public bool hasWall( int direction ) {
			switch ( direction & 0x3 ) {
				case DIR_NORTH:
					return hasNorthWall;
				case DIR_EAST:
					return hasEastWall;
				case DIR_SOUTH:
					return hasSouthWall;
				default:
					return hasWestWall;
			}
		}

		public int wallBits {
			get {
				// Keeps only the four wall bits and drops the corner, block and visited bits.
				return wallFlags & 0x0F;
			}
		}


		public int wallCount {
			get {
				// The same bit count as bitsCount, done in uint. For example, wallBits 0b1011
				// (north, east, west) gives 3.
				uint flags = (uint) wallBits;
				flags -= (uint) ( ( ( flags >> 1 ) & 0x55555555 ) );
				flags = (uint) ( ( ( flags >> 2 ) & 0x33333333 ) + ( flags & 0x33333333 ) );
				flags = ( ( flags >> 4 ) + flags ) & 0x0F0F0F0F;
				flags += (uint) ( flags >> 8 );
				flags += (uint) ( flags >> 16 );
				return (int) ( flags & 0x3F );
			}
		}




		/// <summary>
		/// NPC設置用に迷路のランダムで開いているセルを一つ返す
		/// </summary>
		public MazeCell randomOpenCell {
			get {
				MazeCell startLoc = null;
				// If Random.value returns 1, the start is off-grid; the indexer then gives
				// NOTHING, which has no walls and is passed over before the scan wraps.
				int x = (int) ( Random.value * mapWidth );
				int y = (int) ( Random.value * mapHeight );
				while ( startLoc == null ) {
					MazeCell mc = this[ x, y ];
					int wallCNT = 0;
					// Only cells that are not blocks, not this cell and have exactly two walls are
					// accepted; any other cell keeps a count of 0 and is skipped.
					if ( !mc.isBlock && mc != this ) {
						for ( int i = 0; i < 4; i++ )
							if ( mc.hasWall( i ) )
								wallCNT++;
					}

					if ( wallCNT == 2 ) {
						startLoc = mc;
					}

					// Moves through the grid in row-major order and wraps from the last cell back
					// to 0,0, repeating until a match is found.
					x++;
					if ( x >= mapWidth ) {
						x = 0;
						y++;
						if ( y >= mapHeight )
							y = 0;
					}
				}
				return startLoc;
			}
		}


		/// <summary>
		/// Both sizes read self, so they are meaningful only for cells built with a grid.
		/// </summary>
		public int mapWidth {
			get {
				return self.GetLength( 0 );
			}
		}

		/// <summary>
		/// Total element count divided by the width.
		/// </summary>
		public int mapHeight {
			get {
				return self.Length / self.GetLength( 0 );
			}
		}


		/// <summary>
		/// Shows the address and wallBits as a decimal number; for example, 3,4 with north and east
		/// walls prints (3,4:3).
		/// </summary>
		public override string ToString() {
			return "(" + addressX + "," + addressY + ":" + wallBits + ")";
		}


		/// <summary>
		/// Counts the low wall bits that are set, which gives the first direction in north, east,
		/// south, west order without a wall. For example, 0b0011 gives 2, south. A cell with all
		/// four walls gives 4.
		/// </summary>
		public int FirstOpenDirection() {
			int bits = this.wallBits;
			int dir = 0;
			// Stops at the first clear bit; bits is at most 0xF, so the loop runs at most four
			// times.
			while ( ( bits & 1 ) != 0 ) {
				bits >>= 1;
				dir++;
			}
			return dir & 0x0F;
		}







		public float FirstOpenAngle4UnityAxis() {
			// Maps north, east, south and west (0 to 3) to 270, 180, 90 and 0 degrees. The value
			// 4, from a fully walled cell, gives -90.
			return 90 * -( FirstOpenDirection() - 3 );
		}


		/// <summary>
		/// Turns this cell into one forced enemy encounter. It creates attr if needed, replaces the
		/// object list with a single ID_ENEMY_NOTMOVE object and resets the index, so IsFixedEnemy
		/// then returns true.
		/// </summary>
		public void AddForceEnemySpawn() {

			unuseFlag = false;
			if ( attr == null ) {
				attr = new map_export_attribute_t();
				attr.x = addressX;
				attr.y = addressY;
			}

			// Any earlier objects and texts are discarded, and gra is set to null.
			attr.objects = new map_obj[ 1 ];
			attr.gra = null;
			attr.text_check = 0;
			attr.text_again = 0;
			attr.text_dryup = 0;
			// Raw type 6 is the value that IsFixedEnemy checks for.
			attr.gimmick_type = 6;

			attr.objects[ 0 ] = new map_obj();
			map_export_list_index = 0;
			attr.objects[ 0 ].id = 0;
			attr.objects[ 0 ].type = ID_ENEMY_NOTMOVE;
		}





		/// <summary>
		/// 過去に踏んだフラグをマップ全体分、[y][x]の配列で取得する
		/// </summary>
		public bool[][] ExportWellKnwonBits() {
			// Rows are indexed by y and columns by x, the opposite of the grid's [x,y] order.
			bool[][] wt = new bool[ mapHeight ][];
			for ( int y = 0; y < mapHeight; y++ ) {
				wt[ y ] = new bool[ mapWidth ];
				for ( int x = 0; x < mapWidth; x++ ) {
					wt[ y ][ x ] = this[ x, y ].isWellKnown;
				}
			}
			return wt;
		}


		/// <summary>
		/// 外部から過去に踏んだフラグを[y][x]の配列で取り込む
		/// 取り込んだ内容は"#"なら走破、"_"なら未走破としてログに出す
		/// </summary>
		public void ImportWellknownBits( bool[][] bitmap ) {

			// 高さ検査。起こり得ないはず・・・
			if ( bitmap.Length != mapHeight || bitmap[ 0 ].Length != mapWidth ) {
				// A size mismatch is only logged. Import continues and copies only the area that
				// both sizes share.
				Debug.LogError( "different map size" );
			}

			System.Text.StringBuilder b = new System.Text.StringBuilder();
			// Each row is bounded separately, so ragged input rows are allowed.
			for ( int y = 0; y < bitmap.Length && y < mapHeight; y++ ) {
				bool[] row = bitmap[ y ];
				for ( int x = 0; x < row.Length && x < mapWidth; x++ ) {
					if ( row[ x ] ) {
						b.Append( "#" );
					}
					else {
						b.Append( "_" );
					}

					// True entries set the visited bit; false entries leave an existing bit set,
					// so an import can only add visited cells.
					if ( row[ x ] ) {
						this[ x, y ].SetWellKnown();
					}
				}

				b.Append( "\n" );
			}

			// Logs one text line per row, # for visited and _ for not visited.
			Debug.Log( b.ToString() );
		}
	}
}
