/*
 * Paints one maze cell at a time into a shared, row-major Color32 pixel buffer that the caller
 * supplies and owns, so repeated DrawIcon calls build up a map image. DrawIcon first copies a
 * fixed 16x16 pixmap chosen by type into the cell interior. It then draws four edge bands in the
 * order north, south, east, west. An edge with a wall uses the wall color across the full cell
 * width; an open edge uses the pair's light or dark shade and is inset by the wall width at both
 * ends. Because the bands are drawn in that order, pixels where bands overlap end up with the
 * color of the band drawn last.
 */
using UnityEngine;

namespace DD {
	/// <summary>
	/// Implements IMazeIcon; each instance holds the buffer geometry and the target buffer, while
	/// the color tables and pixmaps are static and shared by all instances.
	/// </summary>
	public class Map10SizeIcons : IMazeIcon {
		/// <summary>
		/// These values index the icons array, so their order must match the array's element order,
		/// from FLOOR at 0 to SPRING at 6.
		/// </summary>
		public const int TYPE_FLOOR = 0;
		public const int TYPE_FLAG = 1;
		public const int TYPE_TRAP = 2;
		public const int TYPE_POISON = 3;
		public const int TYPE_TRESURE = 4;
		public const int TYPE_ENEMY = 5;
		public const int TYPE_SPRING = 6;

		/// <summary>
		/// The icon size is also written as the literal 16 in DrawIcon's loops and matches the
		/// 256-entry pixmaps.
		/// </summary>
		private const int W = 16;
		private const int H = 16;

		/// <summary>
		/// This instance field reads the static Pair fields, which the runtime initializes before
		/// any instance is built, so every entry is already set when a constructor runs.
		/// </summary>
		private readonly Pair[] icons = new Pair[] { FLOOR, FLAG, TRAP, POISON, TRESURE, ENEMY, SPRING };

		private readonly int mCellSize;
		private readonly int mFillSize;
		private readonly int mWallWidth;
		private readonly int mLineWidth;
		private readonly int mAddressWidth;
		private readonly Color32[] mBitmap;


		/// <summary>
		/// All sizes are in pixels; lineWidth is the buffer's row stride. The buffer is stored by
		/// reference, so the drawing calls write into the caller's array.
		/// </summary>
		public Map10SizeIcons( int cellsize, int fillsize, int wallWidth, int lineWidth, int addressWidth, Color32[] bitmap ) {
			mCellSize = cellsize;
			mFillSize = fillsize;
			mWallWidth = wallWidth;
			mLineWidth = lineWidth;
			mAddressWidth = addressWidth;
			mBitmap = bitmap;
		}



		/// <summary>
		/// The same color that DrawIcon uses for walled edges, so other code can draw matching
		/// walls.
		/// </summary>
		public Color32 wallColor {
			get {
				return WA;
			}
		}

		/// <summary>
		/// Draws using cell.addressX, cell.addressY and the four hasXWall flags. A type outside
		/// 0..6 throws when icons is indexed, before anything is drawn.
		/// </summary>
		public void DrawIcon( MazeCell cell, int type ) {

			// start coordination( for fill )
			int sx = (cell.addressX * mFillSize);
			// The horizontal step per cell is mFillSize pixels and the vertical step is
			// mAddressWidth buffer indices, so mAddressWidth has to already include the row stride
			// for one cell row.
			int sy = (cell.addressY * mAddressWidth);

			// start coordination( for cell )
			int c = sy + sx;


			// c is the buffer index of the cell's top-left pixel; every later write is an offset
			// from c.
			Pair pair = icons[ type ];
			Color32[] pix = pair.pixmap;
			int p = 0;


			// draw icon
			for ( int h = 0; h < 16; h++ ) {
				// The icon row starts (h + wallWidth/2 + 1) rows and wallWidth columns below and
				// right of c. For example, with wallWidth 2 and lineWidth 200, row 0 starts at c +
				// 402 and row 15 at c + 3402.
				int i = c + ((h + mWallWidth / 2) * mLineWidth) + mLineWidth + mWallWidth;

				for ( int w = 0; w < 16; w++ ) {
					// The pixmap is read in order through p, which runs from 0 to 255 across the
					// 16 rows.
					mBitmap[ i++ ] = pix[ p++ ];
				}
			}


			// draw boundary
			Color32 lt = pair.light;
			Color32 dk = pair.dark;

			#region north

			// An open edge covers columns wallWidth up to cellSize - wallWidth; with cellSize 20
			// and wallWidth 2 that is columns 2 to 17.
			int i0 = mWallWidth;
			int i1 = mCellSize - i0;

			// A wall replaces the open shade with the wall color and stretches the band to the
			// full cell width, from 0 to cellSize.
			if ( cell.hasNorthWall ) {
				lt = WA;

				// fill cell fully
				i0 = 0;
				i1 = mCellSize;
			}

			// upper wall
			for ( int t = 0; t < mWallWidth; t++ ) {
				for ( int i = i0; i < i1; i++ ) {
					// The north band takes rows 0 to wallWidth-1 relative to c.
					mBitmap[ c + i + ( t * mLineWidth ) ] = lt;
				}
			}

			#endregion

			#region south

			// The span is reset here because the north section may have widened it.
			i0 = mWallWidth;
			i1 = mCellSize - i0;


			// South uses the dark shade. dk was set from pair.dark at the start, so no reset is
			// needed before this section.
			if ( cell.hasSouthWall ) {
				dk = WA;

				i0 = 0;
				i1 = mCellSize;
			}

			// lower wall
			for ( int t = 0; t < mWallWidth; t++ ) {
				for ( int i = i0; i < i1; i++ ) {
					// The south band sits at rows mFillSize to mFillSize+wallWidth-1, directly
					// below the fill area.
					mBitmap[ c + i + ( mFillSize + t ) * mLineWidth ] = dk;
				}
			}
			#endregion


			#region east

			// Both the color and the span are reset, because the south section may have changed dk
			// to the wall color.
			dk = pair.dark;
			i0 = mWallWidth;
			i1 = mCellSize - i0;


			if ( cell.hasEastWall ) {
				dk = WA;

				i0 = 0;
				i1 = mCellSize;
			}


			// right wall
			for ( int t = 0; t < mWallWidth; t++ ) {
				for ( int i = i0; i < i1; i++ ) {
					// Here i selects the row and not the column: the east band fills columns
					// mFillSize to mFillSize+wallWidth-1 in rows i0 to i1-1.
					mBitmap[ mLineWidth * i + c + (mFillSize + t) ] = dk;
				}
			}

			#endregion

			#region west

			// lt is restored because the north section may have set it to the wall color.
			lt = pair.light;
			i0 = mWallWidth;
			i1 = mCellSize - i0;


			if ( cell.hasWestWall ) {
				lt = WA;

				i0 = 0;
				i1 = mCellSize;
			}

			// left wall
			for ( int t = 0; t < mWallWidth; t++ ) {
				for ( int i = i0; i < i1; i++ ) {
					// The west band is drawn last, so where bands overlap at the left corners its
					// color replaces whatever the north and south bands wrote there.
					mBitmap[ mLineWidth * i + c + t ] = lt;
				}
			}

			#endregion
		}



		/// <summary>
		/// All palette entries are opaque RGBA colors. They are declared before the pixmaps and
		/// Pairs because static fields initialize in source order; if a reference came first, it
		/// would pick up a default value.
		/// </summary>
		private static Color32 BL = new Color32( 0, 0, 0, 255 );
		private static Color32 FL = new Color32( 255, 187, 0, 255 );
		private static Color32 EN = new Color32( 225, 53, 53, 255 );

		private static Color32 S1 = new Color32( 72, 149, 217, 255 );
		private static Color32 S2 = new Color32( 52, 106, 152, 255 );
		private static Color32 S3 = new Color32( 26, 56, 80, 255 );

		private static Color32 P1 = new Color32( 135, 63, 145, 255 );
		private static Color32 P2 = new Color32( 94, 43, 100, 255 );
		private static Color32 P3 = new Color32( 61, 26, 66, 255 );

		private static Color32 F1 = new Color32( 128, 128, 128, 255 );
		private static Color32 F2 = new Color32( 102, 102, 102, 255 );
		private static Color32 F3 = new Color32( 77, 77, 77, 255 );


		private static Color32 T1 = new Color32( 255, 167, 0, 255 );
		private static Color32 T2 = new Color32( 178, 20, 19, 255 );

		private static Color32 TP = new Color32( 255, 255, 255, 255 );


		/// <summary>
		/// The wall color, returned by wallColor and painted on every walled edge.
		/// </summary>
		private static Color32 WA = new Color32( 230, 232, 231, 255 );

		/// <summary>
		/// 16x16
		/// </summary>
		private static Color32[] _FLAG = new Color32[] {
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, BL, BL, BL, BL, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, BL, BL, BL, BL, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, FL, FL, BL, BL, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, FL, FL, BL, BL, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, FL, FL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, F1, F1,
			F1, F1, FL, FL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, F1, F1,
			F1, F1, FL, FL, FL, FL, FL, FL, FL, FL, FL, FL, BL, BL, F1, F1,
			F1, F1, FL, FL, FL, FL, FL, FL, FL, FL, FL, FL, BL, BL, F1, F1,
			F1, F1, FL, FL, FL, FL, FL, FL, FL, FL, FL, FL, BL, BL, F1, F1,
			F1, F1, FL, FL, FL, FL, FL, FL, FL, FL, FL, FL, BL, BL, F1, F1,
			F1, F1, FL, FL, FL, FL, FL, FL, FL, FL, FL, FL, BL, BL, F1, F1,
			F1, F1, FL, FL, FL, FL, FL, FL, FL, FL, FL, FL, BL, BL, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1
		};

		/// <summary>
		/// 16x16
		/// </summary>
		private static Color32[] _FLOOR = new Color32[] {
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1
		};

		/// <summary>
		/// 16x16
		/// </summary>
		private static Color32[] _TRAP = new Color32[] {
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, F1, F1,
			F1, F1, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, F1, F1, F1, F1, F1, F1, F1, F1, TP, TP, F1, F1,
			F1, F1, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, F1, F1,
			F1, F1, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, TP, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1
		};

		/// <summary>
		/// 16x16
		/// </summary>
		private static Color32[] _POISON = new Color32[] {
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1,
			P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1, P1
		};

		/// <summary>
		/// 16x16
		/// </summary>
		private static Color32[] _TRESURE = new Color32[] {
			BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL,
			BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL,
			BL, BL, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, BL, BL,
			BL, BL, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, BL, BL,
			BL, BL, T1, T1, T2, T2, T2, T2, T2, T2, T2, T2, T1, T1, BL, BL,
			BL, BL, T1, T1, T2, T2, T2, T2, T2, T2, T2, T2, T1, T1, BL, BL,
			BL, BL, T1, T1, T2, T2, T1, T1, T1, T1, T2, T2, T1, T1, BL, BL,
			BL, BL, T1, T1, T2, T2, T1, T1, T1, T1, T2, T2, T1, T1, BL, BL,
			BL, BL, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, BL, BL,
			BL, BL, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, T1, BL, BL,
			BL, BL, T1, T1, T2, T2, T2, T2, T2, T2, T2, T2, T1, T1, BL, BL,
			BL, BL, T1, T1, T2, T2, T2, T2, T2, T2, T2, T2, T1, T1, BL, BL,
			BL, BL, BL, BL, T1, T1, T1, T1, T1, T1, T1, T1, BL, BL, BL, BL,
			BL, BL, BL, BL, T1, T1, T1, T1, T1, T1, T1, T1, BL, BL, BL, BL,
			F1, F1, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, F1, F1,
			F1, F1, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, F1, F1
		};

		/// <summary>
		/// 16x16
		/// </summary>
		private static Color32[] _ENEMY = new Color32[] {
			BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL,
			BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL,
			BL, BL, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, BL, BL,
			BL, BL, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, BL, BL,
			BL, BL, EN, EN, BL, BL, BL, BL, BL, BL, BL, BL, EN, EN, BL, BL,
			BL, BL, EN, EN, BL, BL, BL, BL, BL, BL, BL, BL, EN, EN, BL, BL,
			BL, BL, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, BL, BL,
			BL, BL, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, BL, BL,
			BL, BL, EN, EN, BL, BL, EN, EN, EN, EN, BL, BL, EN, EN, BL, BL,
			BL, BL, EN, EN, BL, BL, EN, EN, EN, EN, BL, BL, EN, EN, BL, BL,
			BL, BL, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, BL, BL,
			BL, BL, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, EN, BL, BL,
			BL, BL, BL, BL, EN, EN, BL, BL, BL, BL, EN, EN, BL, BL, BL, BL,
			BL, BL, BL, BL, EN, EN, BL, BL, BL, BL, EN, EN, BL, BL, BL, BL,
			F1, F1, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, F1, F1,
			F1, F1, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, BL, F1, F1
		};

		/// <summary>
		/// 16x16
		/// </summary>
		private static Color32[] _SPRING = new Color32[] {
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, S3, S3, S3, S3, S3, S3, S3, S3, S3, S3, S3, S3, F1, F1,
			F1, F1, S3, S3, S3, S3, S3, S3, S3, S3, S3, S3, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S1, S1, S1, S1, S1, S1, S1, S1, S3, S3, F1, F1,
			F1, F1, S2, S2, S2, S2, S2, S2, S2, S2, S2, S2, S2, S2, F1, F1,
			F1, F1, S2, S2, S2, S2, S2, S2, S2, S2, S2, S2, S2, S2, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1,
			F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1, F1
		};
		/// <summary>
		/// Each Pair bundles the light shade, the dark shade and a 16x16 pixmap stored row by row,
		/// 16 entries per row. POISON uses its own pair of shades; the other types share F2 and F3.
		/// </summary>
		private static Pair FLOOR = new Pair( F2, F3, _FLOOR );

		private static Pair FLAG = new Pair( F2, F3, _FLAG );

		private static Pair TRAP = new Pair( F2, F3, _TRAP );

		private static Pair POISON = new Pair( P2, P3, _POISON );

		private static Pair TRESURE = new Pair( F2, F3, _TRESURE );

		private static Pair ENEMY = new Pair( F2, F3, _ENEMY );

		private static Pair SPRING = new Pair( F2, F3, _SPRING );




		#region pair of color maps


		/// <summary>
		/// Light is used for the north and west open edges and dark for the south and east ones.
		/// </summary>
		private class Pair {
			public Color32 light, dark;
			public Color32[] pixmap;

			public Pair( Color32 a, Color32 b, Color32[] c ) {
				light = a;
				dark = b;
				pixmap = c;
			}
		}

		#endregion

	}
}
