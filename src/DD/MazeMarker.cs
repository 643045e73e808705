/*
 * Tracks the crawlers sharing a maze and answers occupancy questions by scanning all of them
 * against cell addresses; walls are not consulted here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DD {

	public class MazeMarker {
		
		HashSet<ICrawler> mCrawlers;
		
		public MazeMarker() {
			mCrawlers = new HashSet<ICrawler>();
		}

		/// <summary>
		/// Directions map to offsets as 0 is +y, 1 is +x, 2 is -y and 3 is -x, and the mask lets
		/// callers pass unmasked sums such as -1.
		/// </summary>
		int Dx( int dir ) {
			switch( dir & 3 ) {
				case 1: return 1;
				case 3: return -1;
			}
			return 0;
		}

		int Dy( int dir ) {
			switch( dir & 3 ) {
				case 0: return 1;
				case 2: return -1;
			}
			return 0;
		}

		public bool IsOccupide( MazeCell cs ) {
			int x = cs.addressX;
			int y = cs.addressY;
			
			foreach( ICrawler cc in mCrawlers ) {
				if( cc.posx == x && cc.posy == y ) {
					return true;
				}
			}
			return false;
		}

		public bool IsFreeCell( ICrawler cs, int direction ) {
			int x = cs.posx + Dx( direction );
			int y = cs.posy + Dy( direction );
			
			foreach( ICrawler cc in mCrawlers ) {
				if( cc == cs ) continue;
				if( cc.posx == x && cc.posy == y ) {
					return false;
				}
			}
			return true;
		}

		public void AddCrawler( ICrawler ic ) {
			mCrawlers.Add( ic );
		}

		public void RemoveCrawler( ICrawler ic ) {
			mCrawlers.Remove( ic );
		}

		public ICollection<ICrawler> GetCrawlers () {
			return mCrawlers;
		}

		/// <summary>
		/// Returns another crawler on the same cell, or null if there is none; when several match,
		/// which one comes back follows HashSet order, which is unspecified.
		/// </summary>
		public ICrawler GetCollideCrawler( ICrawler cs ) {
			
			int x = cs.posx;
			int y = cs.posy;
			
			foreach( ICrawler cc in mCrawlers ) {
				if( cc == cs ) continue;
				if( cc.posx == x && cc.posy == y ) {
					return cc;
				}
			}
			return null;
		}
	}

}
