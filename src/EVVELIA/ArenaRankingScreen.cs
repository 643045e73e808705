/*
 * Builds the arena ranking screen after the server returns ranking data. One row prefab per entry
 * is added under each of two scroll views: one for the top ten and one for the ranks around the
 * player. The Rule button switches which view is visible. Screen creation is finished only in the
 * success callback, so for any result other than "rc_normal" the base CreateScreen is never
 * reached.
 */
namespace EVVELIA
{
    using UnityEngine;

    public class ArenaRankingScreen : ScreenBase
    {
        enum _TYPE
        {
            TOP10,
            MY_RANK,
        }

        public dd_ScrollBar _sbTop10;
        public dd_ScrollBar _sbMySelf;
        public GameObject _prefabRankingChara;
        public UIScrollView _svParentTop10;
        public UIScrollView _svParentMySelf;
        arena_t _arenaData;

        _TYPE _type;

        public ArenaRankingScreen() { }

        override public void CreateScreen()
        {
            // Creation is deferred here, and OnGetRankingData finishes it once the request
            // answers.
            RootController.root.networkController.GetArenaRanking(OnGetRankingData);
        }

        void OnGetRankingData(string result)
        {
            // On failure only a log line is written; rows, visibility and base setup are all
            // skipped.
            if (result != "rc_normal")
            {
                Debug.Log("OnGetRankingData error = " + result);
                return;
            }

            _arenaData = DataArena.root._SelectedArena;

            // スクロールバーサイズ設定
            _sbTop10.SetScrollBar(560);
            _sbMySelf.SetScrollBar(560);
            // 上位10人ランキング設定
            SetRankinData(_TYPE.TOP10);
            // 自分のランク周辺のランギングテーブル作成
            SetRankinData(_TYPE.MY_RANK);

            // Both lists are built up front, so switching later only changes visibility and never
            // rebuilds rows.
            _type = _TYPE.TOP10;
            SetTop10(true);

            base.CreateScreen();
        }

        void SetRankinData(_TYPE rankingType)
        {
            arena_battle_list_t[] list = null;
            GameObject parent = null;

            // 上位10人を取得 自分の位置を取得
            if (rankingType == _TYPE.TOP10)
            {
                list = EVVELIA.dd_DataPool.root.GetArenaTop10Ranking();
                parent = _svParentTop10.gameObject;
            }
            else
            {
                list = EVVELIA.dd_DataPool.root.GetArenaMyRankRanking();
                parent = _svParentMySelf.gameObject;
            }

            // A null list leaves that scroll view empty.
            if (list == null)
            {
                return;
            }

            // プレイヤーテーブル作成
            for (int i = 0; i < list.Length; i++)
            {
                GameObject go = NGUITools.AddChild(parent, _prefabRankingChara);
                // Rows are stacked 200 units apart going down: entry 0 sits at y 0 and entry 3 at
                // y -600.
                go.transform.localPosition = new Vector3(0f, -200f * i, 0f);
                RnakingPlayer script = go.GetComponent<RnakingPlayer>();
                script.SetRankingPlayer(list[i]);
            }
        }

        public void ButtonClicked(string btnname)
        {
            Debug.Log(btnname);

            switch (btnname)
            {
                case "Button_Back":
                    RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SCREEN);
                    break;
                case "Button_Rule":

                    // _type records which list is shown, so each press of Button_Rule goes to the
                    // other list.
                    if (_type == _TYPE.TOP10)
                    {
                        _type = _TYPE.MY_RANK;
                        SetScrollView(_svParentMySelf);
                        SetTop10(false);
                    }
                    else
                    {
                        _type = _TYPE.TOP10;
                        SetScrollView(_svParentTop10);
                        SetTop10(true);
                    }

                    break;
                default:
                    break;
            }
        }

        private void SetTop10(bool top10)
        {
            _sbTop10.gameObject.SetActive(top10);
            _svParentTop10.gameObject.SetActive(top10);

            _sbMySelf.gameObject.SetActive(!top10);
            _svParentMySelf.gameObject.SetActive(!top10);

            // The rule button shows the name of the view it will switch to, not the current view.
            if (top10)
            {
                RootController.root.screenController.SetRuleButtonSprite("button_moji_02_myrank");
            }
            else
            {
                RootController.root.screenController.SetRuleButtonSprite("button_moji_02_top10");
            }
        }
    }
}
