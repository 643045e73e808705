/*
 * Renders a maze map by drawing cells into a Color32 pixel array through a Map10SizeIcons helper
 * that shares the array, then uploading the array to the Texture2D. Drawing methods set mDirty,
 * and the texture getter and ShowForward upload the pixels and clear it.
 */
using UnityEngine;

namespace DD {
	public class MazeTexture : IMazeTexture {
		
		private readonly Texture2D mTexture;
		private readonly IMaze mMaze;

		private readonly int mCellSize;		// セルの実サイズ
		private readonly int mFillSize;
		private readonly int mWallWidth;

		private readonly int mLineWidth;	// 1ライン当たりのピクセル数
		private readonly int mAddressWidth;	// 1アドレス(セル)のサイズ(line width x fill size)
		
		private readonly Color32[] mBitmap;	// ソース画素
		
		private readonly Color32 mWallPixel;
		
		private readonly IMazeIcon mazeIcon;
		
		private bool mDirty;
		public int[] gimmick2icon = new int[]{ 0,2,6,3,4,4,5 };

		public MazeTexture( IMaze maze, Color32 unkownPix ) {
			mMaze = maze;
			mCellSize = 20;
			mWallWidth = 2;
			mFillSize = mCellSize - mWallWidth;
			// Neighbouring cells share a wall line, so each cell adds 18 pixels plus one 2-pixel
			// edge overall: a 10-wide maze gives 182 pixels.
			mLineWidth = mFillSize * mMaze.width + mWallWidth;
			mTexture = new Texture2D( mLineWidth, mMaze.height*mFillSize + mWallWidth, TextureFormat.ARGB32, false );
			mTexture.filterMode = FilterMode.Bilinear;
			mTexture.wrapMode = TextureWrapMode.Clamp;
			
			mAddressWidth = mLineWidth * mFillSize;
			mBitmap = mTexture.GetPixels32( 0 );
			mazeIcon = new Map10SizeIcons( mCellSize, mFillSize, mWallWidth, mLineWidth, mAddressWidth, mBitmap );

			mWallPixel = mazeIcon.wallColor;
			// The array is filled after the icon helper is built, and because the helper holds the
			// same array it draws over this background.
			for( int i = 0; i < mBitmap.Length; i++ ) {
				mBitmap[i] = unkownPix;
			}
			mDirty = true;
		}

		public int cellSize { get { return mFillSize; } }

		/**
		 * Completary known maze. (for map editor & debug)
		 */
		public void BuildFullMaze() {
			for( int x = 0; x < mMaze.width; x++ ) {
				for( int y = 0; y < mMaze.height; y++ ) {
					MazeCell cell = mMaze[x,y];
					if( cell.isBlock ) continue;
					cell.SetWellKnown();
					mazeIcon.DrawIcon( cell, 0 );
				}
			}
			mDirty = true;
		}
		
		/**
		 * Display well known cells.
		 */
		public void BuildWellKnownMaze() {
			for( int x = 0; x < mMaze.width; x++ ) {
				for( int y = 0; y < mMaze.height; y++ ) {
					MazeCell cell = mMaze[ x, y ];
					if( cell.isBlock || !cell.isWellKnown ) continue;
					mazeIcon.DrawIcon( cell, 0 );
				}
			}
			mDirty = true;
		}
		
		/**
		 * Draw 1 cell specified
		 */
		public void DrawCell( MazeCell cell ) {
			if( cell.isBlock ) {
				return;
			} else if( cell.isWellKnown ) {
				// gimmick
				int icon = gimmick2icon[ cell.gimmickType ];
				if( (object)mMaze.goalCell == (object)cell ) {
					icon = 1;
				}
				mazeIcon.DrawIcon( cell, icon );
			} else {
				mazeIcon.DrawIcon( cell, 0 );
			}
			mDirty = true;
		}

		/**
		 * Draw all cells on the way forward.
		 */
		public Texture2D ShowForward( MazeCell cell, int direction, int times ) {
			int l = (direction+1) & 3;
			int r = (direction-1) & 3;
			bool isdone = false;
			while( !isdone ) {
				DrawCell( cell );
				if( !cell.hasWall( l ) ) DrawCell( cell.nextCell( l ) );
				if( !cell.hasWall( r ) ) DrawCell( cell.nextCell( r ) );
				
				// A times value of 1 or less still draws the starting cell once, and the walk also
				// stops at the first wall ahead; with times 3 and no walls it draws three cells
				// plus their open sides.
				isdone = ((--times) <= 0) || cell.hasWall( direction );
				cell = cell.nextCell( direction );
			}
			// Unlike the texture getter, this upload leaves the filter mode unchanged, so it stays
			// Bilinear unless the getter has already switched it to Point.
			mTexture.SetPixels32( mBitmap );
			mTexture.Apply();
			mDirty = false;
			return mTexture;
		}

		/**
		 * Get generatad dungeon texture.
		 */
		public Texture2D texture { 
			get {
				if( mDirty ) {
					mTexture.SetPixels32( mBitmap );
					// to disable bilinear
					mTexture.filterMode = FilterMode.Point;
					mTexture.Apply();
					mDirty = false;
				}
				return mTexture;
			}
		}


	}
}
