/*
 * Debug screen that scrolls through every distinct character graphic and shows the centered one as
 * a large texture with its ID and name. GetCharacterList builds the data once. Nine recycled icons
 * then form a ring: icons 0–4 start on the first five entries and icons 5–8 on the last four, so
 * the list wraps in both directions. UpdateRightItem and UpdateLeftItem reassign one icon from the
 * entry held by the icon five slots away. Update polls the UICenterOnChild each frame and redraws
 * only when the centered graphic changes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	public class DebugCharacterList : ScreenBase 
	{
		/// <summary>
		/// Holds one icon object with its "Label", "Image" and "Label_NoImage" children, plus the
		/// list index and record it currently shows.
		/// </summary>
		private class DebugIcon
		{
			public GameObject	micon;
			public UILabel		mlabelid;
			public UITexture	mimage;
			public GameObject	mnoimage;
			public int			mdataindex;
			public staticdata.chara	mcharadata;

			public DebugIcon(GameObject goicon)
			{
				micon		= goicon;
				mlabelid	= goicon.transform.Find("Label").GetComponent<UILabel>();
				mimage		= goicon.transform.Find("Image").GetComponent<UITexture>();
				mnoimage	= goicon.transform.Find("Label_NoImage").gameObject;
			}

			public void UpdateData(int index,staticdata.chara data)
			{
				mdataindex	= index;
				mcharadata	= data;
				mlabelid.text = mcharadata.gra_id;

				// The loader hands back a texture getter. A null getter, or one that returns null,
				// leaves the image empty and shows the no-image label.
				VGAssetBundleOnDemandLoader.GetTextureLoader("battle_chara_S" + mcharadata.gra_id,(System.Func<Texture2D> texture) =>
				{
					if(texture == null)
					{
						mimage.mainTexture = null;
					}
					else 
					{
						mimage.mainTexture = texture();
					}
					mnoimage.SetActive(mimage.mainTexture == null);
				});
			}
			public int GetDataIndex()
			{
				return mdataindex;
			}
			public staticdata.chara GetData()
			{
				return mcharadata;
			}
			public string GetGraphicID()
			{
				return mcharadata.gra_id;
			}
		}

		private const int _MAXICONNUM = 9;
		private const int _OFFSET = 5;

		public GameObject _iconparent;
		public UITextureWithAlpha _characterimage;
		
		public GameObject[] _goicons;
		public UILabel		_labeldetail;

		private DebugIcon[]	_icons;
		private staticdata.chara[] _characters;
		private int			_charamax;
		private UICenterOnChild		_centeronchild;
		private dd_CharacterSimple[] _ddcharacters;
		private string		_lastgraid = string.Empty;
		private int			_lastid;
		private int			_wrapindex;
		private int			_listindex;
		private int			_lastindex;

		public override void CreateScreen()
		{
			_characters = GetCharacterList();
			_charamax = _characters.Length;

			// Needs nine entries in _goicons and at least five characters, since icons 0–4 read
			// indices 0–4.
			_icons = new DebugIcon[_MAXICONNUM];
			for(int i = 0; i < _MAXICONNUM; i++) 
			{
				_icons[i] = new DebugIcon(_goicons[i]);
			}
			_icons[0].UpdateData(0,_characters[0]);
			_icons[1].UpdateData(1,_characters[1]);
			_icons[2].UpdateData(2,_characters[2]);
			_icons[3].UpdateData(3,_characters[3]);
			_icons[4].UpdateData(4,_characters[4]);
			_icons[5].UpdateData(_charamax - 4,_characters[_charamax - 4]);
			_icons[6].UpdateData(_charamax - 3,_characters[_charamax - 3]);
			_icons[7].UpdateData(_charamax - 2,_characters[_charamax - 2]);
			_icons[8].UpdateData(_charamax - 1,_characters[_charamax - 1]);

			// UICenterOnChildはRecenterが操作されないと、動作しない。
			// 初期設定をするには、Update で状態の監視をする方法か
			// UIScrollViewに関してのイベント登録をするしかない模様。

			_centeronchild = _iconparent.GetComponent<UICenterOnChild>();

			_listindex = -1;

			_lastindex = 4;

			base.CreateScreen();
		}

		// 使用キャラクターリストの作成
		public staticdata.chara[] GetCharacterList()
		{
			staticdata.chara[] datachara = DATAPOOL.root.sd_chara.ToArray();
			List<staticdata.chara> listchara = new List<staticdata.chara>();

			// 重複を省いて使用
			for(int i = 0; i < datachara.Length; i++)
			{
				// Records with no graphic id, or with the id "_000000", are skipped.
				if(datachara[i].gra_id == null) continue;
				if(datachara[i].gra_id == "_000000") continue;

				bool bsame = false;
				// The linear search keeps only the first record seen for each gra_id.
				for(int j = 0; j < listchara.Count; j++)
				{
					if(listchara[j].gra_id == datachara[i].gra_id) 
					{
						bsame = true;
						break;
					}
				}
				if(bsame) continue;
				listchara.Add(datachara[i]);
			}
			// Sorting by gra_id makes the ring order follow graphic ids.
			listchara.Sort((staticdata.chara a,staticdata.chara b) => {
				return string.Compare(a.gra_id,b.gra_id);
			});

			return listchara.ToArray();
		}

		public void UpdateRightItem(int index)
		{
			// Example with 20 characters: index 2 gives target -3, which wraps to icon 6. Icon 6
			// starts on entry 17, and 17 + 5 = 22 wraps to entry 2. One wrap is enough while there
			// are at least five characters.
			int target = index - 5;
			if(target < 0)
				target = _MAXICONNUM + target;
			int no = _icons[target].GetDataIndex() + 5;
			if(no >= _charamax)
				no -= _charamax;
			_icons[index].UpdateData(no,_characters[no]);
		}

		public void UpdateLeftItem(int index)
		{
			// Mirror of UpdateRightItem. Index 6 gives target 11, which wraps to icon 2; with 20
			// characters its entry 2 − 5 = −3 wraps to 17.
			int target = index + _OFFSET;
			if(target >= _MAXICONNUM)
				target -= _MAXICONNUM;
			int no = _icons[target].GetDataIndex() - 5;
			if(no < 0)
				no = _charamax + no;
			_icons[index].UpdateData(no,_characters[no]);
		}

		public void Update()
		{
			UpdateImage();
		}

		public void UpdateImage()
		{
			if( _centeronchild == null )
			{
				return;
			}
			
			GameObject goCenter = _centeronchild.centeredObject;
			if( goCenter == null )
				return;
			
			// The centered object's name must be "Item_" followed by the icon index 0–8; any other
			// suffix makes int.Parse throw.
			int dataindex = int.Parse(goCenter.name.Substring( "Item_".Length ));
			string graphicID = _icons[dataindex].GetGraphicID();
			// Skips the texture load and the label rebuild while the centered graphic id matches
			// the last one drawn.
			if( _lastgraid == graphicID )
			{
				// 変化がない時は変更しない。
				return;
			}
			ScreenController.SetCharaTexture( _characterimage, graphicID );

			staticdata.chara sdchara = _icons[dataindex].GetData();
			string strInfo = string.Empty;
			// The detail shows the numeric ID and graphic ID, then the first entry of the name
			// array on a second line.
			strInfo += "ID:" + sdchara.ID.ToString() + "    GraID:" + sdchara.gra_id + "\n" + sdchara.name[0];

			_labeldetail.text = strInfo;

			_lastgraid = graphicID;
		}


		
		public void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Back":
				{
					// 前回選択していたアイコンを保持
					dd_DataCommon.root._selectTownIndex = 21;						
					// Clears the whole screen stack before setting the town top screen.
					RootController.root.screenController.PopScreenAll();
					RootController.root.screenController.SetScreen( SCREEN_ID.TOWN_TOP_SCREEN );
				}
				break;
			}
		}
	}
}
