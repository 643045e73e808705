/*
 * Shows a row of status icons named by the given sprite names, replacing any row shown before.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DD
{
	public class CharaCoverBadState : MonoBehaviour
	{
		public GameObject	_prefabBadStateIcon;

		List< GameObject >	_listGoBadStateIcon;

		public CharaCoverBadState()
		{
		}

		public void	SetBadStateIcon( string[] stateList )
		{
			// An empty array just clears the row.
			ClearBadStateIcon();

			_listGoBadStateIcon	= new List< GameObject >();
			for ( int i = 0; i < stateList.Length; i++ )
			{
				GameObject	go			= NGUITools.AddChild( gameObject, _prefabBadStateIcon );
				UISprite	sp			= go.GetComponent< UISprite >();
				sp.spriteName			= stateList[i];
				// Icons sit 36 units apart from the left, so the third is at x 72.
				go.transform.localPosition	= new Vector3( 36 * i, 0, 0 );
				go.SetActive( true );

				_listGoBadStateIcon.Add( go );
			}
		}

		public void	ClearBadStateIcon()
		{
			// Null means nothing is shown, as before the first SetBadStateIcon or after a clear.
			if ( _listGoBadStateIcon == null )
			{
				return;
			}

			for ( int i = _listGoBadStateIcon.Count-1; i >= 0; i-- )
			{
				_listGoBadStateIcon[i].SetActive( false );
				GameObject.Destroy( _listGoBadStateIcon[i] );
				_listGoBadStateIcon[i]	= null;
			}
			_listGoBadStateIcon.Clear();
			_listGoBadStateIcon	= null;
		}
	}
}
