/*
 * Shows the endless dungeon rankings after one server request. CreateScreen only sends the
 * request; the callback fills three lists, shows the first, then finishes creation through the
 * base. On any result other than rc_normal the callback logs and returns, so the base CreateScreen
 * is not called. Tab buttons switch the active list, and the back button opens the quest select
 * screen.
 */
namespace EVVELIA
{
    using UnityEngine;

    /// <summary>
    /// Endless dungeon ranking among friends, one list a tab: best score, deepest floor and portal floors unlocked.
    /// </summary>
    public class ScreenMugenRanking : ScreenBase
    {
        public dd_ScrollBar _scrollBar;
        public GameObject _prefabRankingChara;
        /// <summary> The lists of the score, floor and unlock tabs.</summary>
        public UIScrollView[] _svParent;

        override public void CreateScreen()
        {
            RootController.root.networkController.GetMugenRanking(OnGetRankingData);
        }

        void OnGetRankingData(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGetRankingData error = " + result);
                return;
            }

            _scrollBar.SetScrollBar(560);
            SetRankingData(0, EVVELIA.dd_DataPool.root.GetMugenScoreRanking());
            SetRankingData(1, EVVELIA.dd_DataPool.root.GetMugenFloorRanking());
            SetRankingData(2, EVVELIA.dd_DataPool.root.GetMugenUnlockRanking());
            SetTab(0);

            base.CreateScreen();
        }

        void SetRankingData(int tab, arena_battle_list_t[] list)
        {
            // A null list leaves only that tab empty; the other tabs are still filled.
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Length; i++)
            {
                GameObject go = NGUITools.AddChild(_svParent[tab].gameObject, _prefabRankingChara);
                // Rows stack downward 200 units apart, so entry 3 sits at y = -600.
                go.transform.localPosition = new Vector3(0f, -200f * i, 0f);
                go.GetComponent<RnakingPlayer>().SetRankingPlayer(list[i], true, tab);
            }
        }

        public void ButtonClicked(string btnname)
        {
            switch (btnname)
            {
                case "Button_Back":
                    RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
                    break;
                case "Tab_Score":
                    SetTab(0);
                    break;
                case "Tab_Floor":
                    SetTab(1);
                    break;
                case "Tab_Unlock":
                    SetTab(2);
                    break;
            }
        }

        void SetTab(int tab)
        {
            // Exactly one list stays active. _svParent is indexed directly, so a tab at or past
            // its length throws.
            for (int i = 0; i < _svParent.Length; i++)
            {
                _svParent[i].gameObject.SetActive(i == tab);
            }
            SetScrollView(_svParent[tab]);
        }
    }
}
