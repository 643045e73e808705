using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Scrolling list screen: one cell per entry under the list grid, each cell named _ITEM_NAME
	/// plus its index (ButtonClicked parses the index back), filled by the subclass in
	/// SetDataOne. It shows the held count against _dataMax and keeps character and weapon cells
	/// in the chosen sort order. Sorting only moves cells, so an index keeps naming the same
	/// entry in the subclass's data arrays.
	/// </summary>
	public class dd_ListScreen : ScreenBase
	{
		public enum LIST_TYPE
		{
			CHARA,
			WEAPON,
			ITEM,
			MATERIAL,
			KNAPSACK,
		}

		protected const string _ITEM_NAME = "item_";

		/// <summary>
		/// Rows further than this below the first row start outside the list and do not slide in.
		/// </summary>
		private const float _SLIDE_IN_HEIGHT = 600f;
		private const float _SLIDE_IN_MOVE_X = 640f;

		/// <summary> Cell of a character list (dd_Character).</summary>
		public GameObject _prefabChara;
		/// <summary> Cell of a weapon or item list (dd_WeaponIcon).</summary>
		public GameObject _prefabItem;
		/// <summary> Second cell kind, used while _item2Flag is set (the book's weapon and item tabs).</summary>
		public GameObject _prefabItem2;
		/// <summary> Grid the cells are created under.</summary>
		public GameObject _parentList;

		/// <summary> Held count and "/max" beside it.</summary>
		public dd_Number _itemNum;
		public dd_Number _itemNumMax;

		protected float _CHARA_SIZE = 1.0f;

		protected LIST_TYPE _listType;
		protected int _dataLength;
		protected int _dataMax;
		protected GameObject[] _goItemList;

		protected dd_Character[] _charaList;
		protected dd_WeaponIcon[] _weaponIcon;
		protected BookChara[] _charaBookList;
		protected BookItem[] _weaponBookIcon;

		protected bool _useHaveCount = true;
		protected bool _item2Flag = false;
		protected bool _needsort = true;
		protected bool _slideIn = true;
		protected int _selecteddetailindex;

		/// <summary>
		/// Grid position of each slot, and the slot each cell stands in now.
		/// </summary>
		private Vector3[] _slotPos;
		private int[] _cellSlot;

		public override void CreateScreen()
		{
			CreateItemList();

			if( _useHaveCount )
			{
				UpdateItemNumView( _dataLength );
			}
			SetItemNumActive( _useHaveCount );

			if( _needsort )
			{
				ApplySort();
			}

			if( _slideIn && _slideInObjectAll != null )
			{
				AddSlideInRows();
			}

			base.CreateScreen();
		}

		/// <summary>
		/// Called once for every cell after it is created; subclasses fill the cell and then call
		/// the base.
		/// </summary>
		protected virtual void SetDataOne( int index )
		{
		}

		/// <summary>
		/// Rebuilds every cell for the current _listType and _dataLength (after a tab change or a
		/// change to the data).
		/// </summary>
		public void ResetItemList()
		{
			DeleteItemList();
			CreateItemList();

			if( _slideIn )
			{
				foreach( List<GameObject> row in GetSlideInRows() )
				{
					foreach( GameObject go in row )
					{
						Vector3 pos = go.transform.localPosition;
						go.transform.localPosition = new Vector3( pos.x + _SLIDE_IN_MOVE_X, pos.y, pos.z );
						TweenPosition twp = TweenPosition.Begin( go, SLIDE_MOVE_FRAME, pos );
						twp.method = UITweener.Method.EaseOut;
					}
				}
			}
		}

		/// <summary>
		/// The book's tab change: the cell kind follows _item2Flag, and the book has no sort.
		/// </summary>
		public void ResetItemListBook()
		{
			DeleteItemList();
			CreateItemList();
		}

		/// <summary>
		/// Shows num against _dataMax; a count over the maximum is shown in red.
		/// </summary>
		public void UpdateItemNumView( int num )
		{
			dd_Number.NumberColor color = ( num > _dataMax ) ? dd_Number.NumberColor.RED : dd_Number.NumberColor.WHITE;
			if( _itemNum != null )
			{
				_itemNum.UpdateNumber( num.ToString(), color, false );
			}
			if( _itemNumMax != null )
			{
				_itemNumMax.UpdateNumber( "/" + _dataMax.ToString(), dd_Number.NumberColor.WHITE, false );
			}
		}

		/// <summary>
		/// Sort dialog listener of the weapon lists; (null, "") re-applies the current sort.
		/// </summary>
		public void OnReleaseSortDialgWeapon( GameObject go, string result )
		{
			if( _weaponIcon == null || _weaponIcon.Length == 0 )
			{
				return;
			}
			SortWeapon( dd_DataCommon.root._sortID );
		}

		/// <summary>
		/// Applies the current sort to the character or weapon cells.
		/// </summary>
		protected void ApplySort()
		{
			switch( _listType )
			{
			case LIST_TYPE.CHARA:
				if( _charaList != null && _charaList.Length > 0 )
				{
					SortChara( dd_DataCommon.root._sortID );
				}
				break;
			case LIST_TYPE.WEAPON:
				if( _weaponIcon != null && _weaponIcon.Length > 0 )
				{
					SortWeapon( dd_DataCommon.root._sortID );
				}
				break;
			}
		}

		/// <summary>
		/// Puts the character cells in the order of the sort (indexed by MainStatus.SORT).
		/// </summary>
		protected void SortChara( MainStatus.SORT sortid )
		{
			MainStatus.SortCharaFunc[] list = {
				MainStatus.SortRarity,
				MainStatus.SortHP,
				MainStatus.SortATK,
				MainStatus.SortDEF,
				MainStatus.SortSPD,
				MainStatus.SortType,
				MainStatus.SortAtr,
				MainStatus.SortGet,
				MainStatus.SortLV,
				MainStatus.SortSkill };

			if( (int)sortid >= list.Length )
			{
				return;
			}
			PlaceCells( _charaList, list[(int)sortid]( _charaList ) );
		}

		/// <summary>
		/// Puts the weapon cells in the order of the sort; the attribute, level and skill sorts
		/// have no weapon key and keep the order.
		/// </summary>
		protected void SortWeapon( MainStatus.SORT sortid )
		{
			MainStatus.SortWeaponFunc[] list = {
				MainStatus.SortRarity,
				MainStatus.SortHP,
				MainStatus.SortATK,
				MainStatus.SortDEF,
				MainStatus.SortSPD,
				MainStatus.SortType,
				null,
				MainStatus.SortGet };

			if( (int)sortid >= list.Length || list[(int)sortid] == null )
			{
				return;
			}
			PlaceCells( _weaponIcon, list[(int)sortid]( _weaponIcon ) );
		}

		/// <summary>
		/// Moves the cell of sorted[slot] (an entry of cells, which has the cells' order) into each
		/// slot. A cell keeps its offset from its old slot, so a cell waiting to slide in still slides
		/// into its new place.
		/// </summary>
		private void PlaceCells<T>( T[] cells, T[] sorted )
		{
			if( _goItemList == null || _slotPos == null )
			{
				return;
			}
			for( int slot = 0; slot < sorted.Length; slot++ )
			{
				int cell = System.Array.IndexOf( cells, sorted[slot] );
				if( cell < 0 || cell >= _goItemList.Length || _goItemList[cell] == null )
				{
					continue;
				}
				Transform t = _goItemList[cell].transform;
				Vector3 offset = t.localPosition - _slotPos[_cellSlot[cell]];
				t.localPosition = _slotPos[slot] + offset;
				_cellSlot[cell] = slot;
			}
		}

		private void CreateItemList()
		{
			GameObject prefab = _item2Flag ? _prefabItem2 : ( _listType == LIST_TYPE.CHARA ? _prefabChara : _prefabItem );

			_goItemList = new GameObject[_dataLength];
			for( int i = 0; i < _dataLength; i++ )
			{
				_goItemList[i] = NGUITools.AddChild( _parentList, prefab );
				NGUITools.SetLayer( _goItemList[i], _parentList.layer );
				// Zero padding keeps a grid that sorts by name in index order.
				_goItemList[i].name = _ITEM_NAME + i.ToString( "D3" );
			}

			for( int i = 0; i < _dataLength; i++ )
			{
				SetDataOne( i );
			}

			UIGrid grid = _parentList.GetComponent<UIGrid>();
			if( grid != null )
			{
				// The grid gives the slots once; left enabled, its own Start or repositionNow
				// would put the cells back in child order and undo the sort.
				grid.Reposition();
				grid.enabled = false;
			}

			_slotPos = new Vector3[_dataLength];
			_cellSlot = new int[_dataLength];
			for( int i = 0; i < _dataLength; i++ )
			{
				_slotPos[i] = _goItemList[i].transform.localPosition;
				_cellSlot[i] = i;
			}

			UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>( _parentList );
			if( scrollView != null )
			{
				scrollView.ResetPosition();
			}
		}

		private void DeleteItemList()
		{
			if( _goItemList == null )
			{
				return;
			}
			for( int i = 0; i < _goItemList.Length; i++ )
			{
				if( _goItemList[i] != null )
				{
					// Detached first, so a grid repositioned this frame no longer counts it.
					_goItemList[i].transform.parent = null;
					Destroy( _goItemList[i] );
				}
			}
			_goItemList = null;
			_slotPos = null;
			_cellSlot = null;
		}

		private void SetItemNumActive( bool active )
		{
			if( _itemNum != null )
			{
				_itemNum.gameObject.SetActive( active );
			}
			if( _itemNumMax != null )
			{
				_itemNumMax.gameObject.SetActive( active );
			}
		}

		/// <summary>
		/// The visible cells grouped by row, top row first.
		/// </summary>
		private List< List<GameObject> > GetSlideInRows()
		{
			List< List<GameObject> > rows = new List< List<GameObject> >();
			if( _goItemList == null || _goItemList.Length == 0 )
			{
				return rows;
			}

			float top = _slotPos[0].y;
			List<float> rowY = new List<float>();
			for( int slot = 0; slot < _slotPos.Length; slot++ )
			{
				float y = _slotPos[slot].y;
				if( Mathf.Abs( top - y ) > _SLIDE_IN_HEIGHT )
				{
					continue;
				}
				int row = rowY.IndexOf( y );
				if( row < 0 )
				{
					rowY.Add( y );
					rows.Add( new List<GameObject>() );
					row = rows.Count - 1;
				}
				for( int cell = 0; cell < _cellSlot.Length; cell++ )
				{
					if( _cellSlot[cell] == slot )
					{
						rows[row].Add( _goItemList[cell] );
						break;
					}
				}
			}
			return rows;
		}

		private void AddSlideInRows()
		{
			foreach( List<GameObject> row in GetSlideInRows() )
			{
				List<SlideInObject> line = new List<SlideInObject>();
				foreach( GameObject go in row )
				{
					line.Add( new SlideInObject( go, _SLIDE_IN_MOVE_X ) );
				}
				_slideInObjectAll.Add( line );
			}
		}
	}
}
