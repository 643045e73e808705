/*
 * Shows the results of collecting a finished mix. CreateScreen sets the title from text 14, stores
 * its arguments and asks the server to accept the mix for the selected town. The base setup is run
 * in the callback, and only after an "rc_normal" reply. That callback first builds one row per
 * entry in DATAPOOL.mix_accept.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogMixFinish : DialogBase
	{
		public GameObject _parentItemList;
		public GameObject _prefabItem;
		public UILabel _titletext;
		

		public float _marginItem = 10.0f;
		
		private int _selectTownIndex;
		
		public override void CreateScreen(int id, DialogAction listener, object option)
		{

			// テキスト適用
			staticdata.clientText mixtext_title = dd_DataPool.root.GetSDClientTextData(14);
			if(mixtext_title != null)
			{
				_titletext.text = mixtext_title.title;
			}
			
			_selectTownIndex = dd_DataCommon.root._selectTownIndex;
			
			// Kept because the base CreateScreen is deferred to OnMixAccept; a failed reply means
			// it never runs.
			mixid = id;
			mixlistener = listener;
			mixoption = option;
			
			RootController.root.networkController.MixAccept(_selectTownIndex, OnMixAccept);
		}
		
		private int mixid;
		private DialogAction mixlistener;
		private object mixoption;
		private void OnMixAccept(string result)
		{
			if(result != "rc_normal")
				return;
			
			InitItemList();
			
			base.CreateScreen(mixid, mixlistener, mixoption);
		}

		private void InitItemList()
		{
			if(DATAPOOL.root.mix_accept == null)
				return;
			
			for(int i=0; i<DATAPOOL.root.mix_accept.Length; i++)
			{
				string 		id	= DATAPOOL.root.mix_accept[i].item_id;
				int			num	= DATAPOOL.root.mix_accept[i].num;
				
				DialogMixFinishItem dmf = NGUITools.AddChild(_parentItemList, this._prefabItem).GetComponent<DialogMixFinishItem>();
				
				// Entries whose id contains neither "it" nor "wp" still get a row, but its texture
				// and labels are left unset.
				if(id.Contains("it"))
				{
					dd_DataPool.ItemData item = dd_DataPool.root.GetItemData(id);
					
                    // ネットから画像ロード
					dmf._texture.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(item.sd.gra_id, "icon");
					dmf._labelTitle.text  = item.sd.name+" x"+num;
					dmf._labelDetail.text = item.sd.text;
				}
				else if(id.Contains("wp"))
				{
					staticdata.weapon w = dd_DataPool.root.GetSDWeaponData(id);
					
					// ネットから画像ロード
					dmf._texture.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(w.gra_id, "icon");

					dmf._labelTitle.text  = w.name+" x"+num;
					dmf._labelDetail.text = w.text;
				}
				
				
				
				// 配置
				Vector3 localPos =  dmf.transform.localPosition;
				localPos.x = 0;
				// Rows stack downward: with a height of 100 and a margin of 10, row 2 sits at y =
				// -220.
				localPos.y = -dmf.GetComponent<UIWidget>().height * i - this._marginItem * i;
				dmf.transform.localPosition = localPos;
			}
		}
		
		
		/// <summary>ボタン押下</summary>
		protected override void ButtonClicked (string buttonname)
		{
			Debug.Log("DialogOpenBuilding ButtonClicked : " + buttonname);
			switch(buttonname)
			{
			case "Button_Close":
				// The pressed button's name is stored as the dialog's result message before
				// release.
				this._listenerResultMessage = buttonname;
				RootController.root.dialogController.ReleaseDialog(this.gameObject);
				break;
				
			default:
				break;
			}
		}
	}
}
