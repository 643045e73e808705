/*
 * Small gimmick dialog that fills the $state_name$ placeholder using _STATE_NAME indexed by the
 * current map object's type. When DataDungeon.root._mapObj is null, the base builds the text
 * without any replacement.
 */
using UnityEngine;
using System;

namespace EVVELIA
{
	public class DialogGimmickS : DialogGimmickBase 
	{
		private map_obj _nowMapObj;


		public override void CreateScreen( int id, DialogAction listener, System.Object option )
		{
			_nowMapObj = DataDungeon.root._mapObj;
			if( _nowMapObj != null ){
				ReplaceTable[] replace = new ReplaceTable[]{ new ReplaceTable( "$state_name$", DialogGimmickBase._STATE_NAME[_nowMapObj.type] ) };
				base.CreateScreen( id, listener, new DialogCommon.IdWithReplacer( CDIALOG_ID.NETWORK_ERROR, replace  ) );
			}else{
				base.CreateScreen( id, listener, CDIALOG_ID.NETWORK_ERROR );
			}
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( this.gameObject );
		}
	}
}
