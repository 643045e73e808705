/*
 * Fills one ranking row from an arena_battle_list_t entry. It sets the background and icon by
 * rank, adds the character prefab, and shows the name and level. It then shows either the point
 * total or, when isMugen is set, a rank-movement arrow plus one score figure chosen by tabType.
 * The row is marked as the player's own when its id equals DATAPOOL.root.uid.
 */
namespace EVVELIA
{
    using UnityEngine;

    public class RnakingPlayer : MonoBehaviour
    {
        public GameObject _prefabChara_s;
        public GameObject _goCharaPos;
        public UISprite _spriteBg;
        public UISprite _spriteTopRank;
        public UILabel _labelName;
        public dd_Number _numLevel;
        public dd_Number _numPoint;
        public dd_Number _numRank;
        public GameObject _goNumRank;
        public GameObject _goPlayer;

        public UISprite _spriteRankingNumber;

        public GameObject _goScore;
        public GameObject _goPoint;
        public GameObject _goFloor;
        public GameObject _goUnlock;

        public UISprite _spriteRankMove;
        public dd_Number _numScore;
        public dd_Number _numFloor;
        public dd_Number _numUnlock;

        public void SetRankingPlayer(arena_battle_list_t charaData, bool isMugen = false, int tabType = 0)
        {
            // Ranks 1 to 3 get gold, silver and bronze backgrounds with a rank icon and hide the
            // rank number. Every other rank uses the blue background, hides the icon, and shows
            // the rank both as a number and as a rank-text sprite.
            switch (charaData.arena_rank)
            {
                case 1:
                    _spriteBg.spriteName = "button_gold_07";
                    _spriteTopRank.spriteName = "ranking_icon_1";
                    _goNumRank.SetActive(false);
                    break;
                case 2:
                    _spriteBg.spriteName = "button_silver_07";
                    _spriteTopRank.spriteName = "ranking_icon_2";
                    _goNumRank.SetActive(false);
                    break;
                case 3:
                    _spriteBg.spriteName = "button_bronze_07";
                    _spriteTopRank.spriteName = "ranking_icon_3";
                    _goNumRank.SetActive(false);
                    break;
                default:
                    _spriteBg.spriteName = "button_blue2_07";
                    _spriteTopRank.gameObject.SetActive(false);
                    _numRank.UpdateNumber(charaData.arena_rank.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                    _numRank.UpdateDepth(50);

                    _spriteRankingNumber.spriteName = ScreenArena.GetRankingTextSpriteName(charaData.arena_rank, "ranking_rank_");
                    break;
            }

            // The character is drawn from the entry's own chara data, paired with the static
            // record for its chara_id.
            GameObject go = NGUITools.AddChild(_goCharaPos, _prefabChara_s);
            dd_Character script = go.GetComponent<dd_Character>();
            staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(charaData.chara.chara_id);
            script.SetCharaData(charaData.chara, sdChara);
            _labelName.text = charaData.name;
            _numLevel.UpdateNumber(charaData.level.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numLevel.UpdateDepth(50);
            // The isMugen path hides the point block. The other path leaves the score, floor and
            // unlock blocks as the prefab has them.
            if (isMugen)
            {
                SetMugenRank(charaData, tabType);
                _goPoint.SetActive(false);
            }
            else
            {
                _numPoint.UpdateNumber(charaData.point.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                _numPoint.UpdateDepth(50);
            }

            // Active is set in both directions, so the marker follows only the current player's
            // row.
            if (charaData.id == DATAPOOL.root.uid)
            {
                _goPlayer.SetActive(true);
            }
            else
            {
                _goPlayer.SetActive(false);
            }


        }

        /// <summary>
        /// No arrow is shown when rank_before is 0 or unchanged. A smaller rank number than before
        /// means moving up: 8 to 5 shows the up sprite, and 5 to 8 shows the down sprite.
        /// </summary>
        void SetMugenRank(arena_battle_list_t charaData, int tabType = 0)
        {
            // ふる挙げアリーナ
            if (charaData.rank_before == 0 || charaData.arena_rank == charaData.rank_before)
            {
                _spriteRankMove.gameObject.SetActive(false);
            }
            else if (charaData.arena_rank < charaData.rank_before)
            {
                _spriteRankMove.spriteName = "ranking_rank_up";
                _spriteRankMove.gameObject.SetActive(true);
            }
            else if (charaData.arena_rank > charaData.rank_before)
            {
                _spriteRankMove.spriteName = "ranking_rank_down";
                _spriteRankMove.gameObject.SetActive(true);
            }

            // All three tabs show the same score field, just in a different block; a tabType
            // outside 0 to 2 shows none of them.
            switch (tabType)
            {
                case 0:
                    _goScore.SetActive(true);
                    _numScore.UpdateNumber(charaData.score.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                    _numScore.UpdateDepth(50);
                    break;
                case 1:
                    _goFloor.SetActive(true);
                    _numFloor.UpdateNumber(charaData.score.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                    _numFloor.UpdateDepth(50);
                    break;
                case 2:
                    _goUnlock.SetActive(true);
                    _numUnlock.UpdateNumber(charaData.score.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                    _numUnlock.UpdateDepth(50);
                    break;
            }
            


        }
    }
}
