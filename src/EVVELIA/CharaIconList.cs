/*
 * Fills the WrapContent child with small icons for the last-used party's characters, adding one
 * per frame. It then sorts them by name and passes FINISH to the listener given to SetCharaIcon.
 */
using UnityEngine;
using System;
using System.Collections;
using EVVELIA;

namespace EVVELIA
{
	/// <summary>
	/// キャラアイコンを表示するためのクラス
	/// </summary>
	public class CharaIconList : MonoBehaviour {

		private const string _ICON_LIST_PASS = "WrapContent";
		public GameObject _prefabChara_s;
		public GameObject _iconcover;
		private Action<string> _listener;

		public void Initialize()
		{

		}

		public void SetCharaIcon( Action<string> listener )
		{
			_listener = listener;
			StartCoroutine("SetCharaIcons");
		}

		private IEnumerator SetCharaIcons()
		{
			int partyid = LocalStore.lastFormationIndex;
			int[] deck = DATAPOOL.root.deck[partyid].deck;
			int count = 0;
			if( deck != null && deck.Length > 0 )
			{
				chara_t charadata = null;
				staticdata.chara sdchara = null;
				GameObject iconparent = transform.Find(_ICON_LIST_PASS).gameObject;
				// The deck is walked in whole passes until at least seven icons exist, so short
				// decks repeat: three valid members give 3, 6, then 9 icons. A pass that adds
				// nothing stops the loop.
				while( count < 7 )
				{
					for( int i = 0; i < deck.Length; i++)
					{
						if( deck[i] == 0 )
							continue;
						charadata = dd_DataPool.root.GetCharaData(deck[i]);
						if( charadata == null )
							continue;
						sdchara = dd_DataPool.root.GetSDCharaData(charadata.chara_id);
						if( sdchara == null )
							continue;

						GameObject newiconobj = NGUITools.AddChild(iconparent, _prefabChara_s);
						NGUITools.SetLayer(newiconobj, iconparent.layer);
						// Two-digit names such as character_00 and character_01 keep the later
						// alphabetical sort in creation order.
						newiconobj.name = "character_" + count.ToString("D2");
						// コライダー削除
						Destroy(newiconobj.GetComponent<BoxCollider>());
						dd_Character chara = newiconobj.GetComponent<dd_Character>();
						chara.Initialize();
						chara.SetCharaData(charadata, sdchara);
						count++;
						yield return null;
					}
					if(count == 0 ){
						break;
					}
				}
				iconparent.GetComponent<UIWrapContent>().SortAlphabetically();
			}
			// Also reached when the deck is null or empty.
			_listener("FINISH");
		}
	}
}
