/*
 * Shows the building-unlock notice that appears during a story, using the town index in
 * dd_DataCommon to pick its texts. For any index other than 3, it looks up the building and the
 * static data of its next_id; if the building is already built or has no next data, the dialog
 * closes at once. The title comes from client text 15 with $building$ replaced by the title of
 * text 15+type. The two message labels come from text 118, and for type 3 the release label is
 * overwritten by text 15+3 with $LEVEL$ set to 4.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// story内で受け取る建物解放ダイアログ
	/// </summary>
	public class DialogBuildingLockByStory : DialogBase
	{
		public UILabel	_labelTitle;
		public UILabel	_labelMessage;
		public UILabel	_labelRelease;
		
		public override void CreateScreen(int id, DialogAction listener ,object option)
		{
			int	i;
		
			i = dd_DataCommon.root._selectTownIndex;
			if (i != 3)
			{
				town_building_t			bd;
				staticdata.building		sb;
				
				// 該当する建物は既に解放済み
				bd = dd_DataPool.root.GetBuildingData(i);
				sb = dd_DataPool.root.GetSDBuildingData(bd.next_id);
				// 無限回廊以外で建築済みの場合は表示しない
				if ((bd.level > 0)||(sb == null))
				{
					Debug.LogError("DialogOpenBuilding opened build");
					// When the dialog is skipped, the base setup still runs before CloseScreen,
					// which matches the base call that ends the normal path.
					base.CreateScreen(id, listener ,option);
					CloseScreen();
					return;
				}
				// From here on, i is the building's static type, not the town index, so the text
				// lookups below use 15+type, and a type of 3 also takes the forced release text.
				i = sb.type;
			}
			
			// テキスト適用
			staticdata.clientText	s1 = dd_DataPool.root.GetSDClientTextData(15);
			// With i equal to 3, this reads text 18, which supplies both the building name and the
			// $LEVEL$ template used below.
			staticdata.clientText	s2 = dd_DataPool.root.GetSDClientTextData(15 + i);
			staticdata.clientText	s3 = dd_DataPool.root.GetSDClientTextData(118);
			string	buf;
			buf = "" + s1.title;
			buf = buf.Replace( "$building$", s2.title );
			_labelTitle.text = buf;
			if (s3 != null)
			{
				// 解放できるのでメッセージ書き換え
				_labelMessage.text = s3.title;
				_labelRelease.text = s3.message;
			}
			else
			{
				// 無限回廊でメッセージを書き換えない場合はとりあえず初期化しておく
				_labelMessage.text = string.Empty;
				_labelRelease.text = string.Empty;
			}

			// 無限回廊だったら強制表示
			if (i == 3)
			{
				// This runs after the s3 branch, so for type 3 it replaces whatever release text
				// s3 set.
				buf = string.Empty + s2.message;
				buf = buf.Replace("$LEVEL$", 4.ToString());
				_labelRelease.text = buf;
			}
			
			base.CreateScreen(id, listener ,option);
		}
		
		/// <summary>ボタン押下</summary>
		protected override void ButtonClicked (string buttonname)
		{	
			// Dialog削除
			RootController.root.dialogController.ReleaseDialog( this.gameObject);
		}
	}
}
