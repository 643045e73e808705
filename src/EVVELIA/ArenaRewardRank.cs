/*
 * Shows a reward grade's sprite and the span of ranking places it covers, reading rankList[g] as
 * the last place included in grade g.
 */
namespace EVVELIA
{
	using UnityEngine;

	// アリーナ報酬 ランク表示
	public class ArenaRewardRank : MonoBehaviour
	{
		public GameObject _goRank;
		public GameObject _goNumRank1;
        public GameObject _goNumRank2;
        public GameObject _goKuraiUnder;

        public UISprite _spriteRank1;
        public UISprite _spriteRank2;


		public void UpdateRank(int[] rankList, int grade)
		{
			string gradeSpriteName = ScreenArena.GetGradeSpriteName (grade);
			_goRank.GetComponent<UISprite> ().spriteName = gradeSpriteName;

			dd_Number num1 = _goNumRank1.GetComponent<dd_Number> ();
			dd_Number num2 = _goNumRank2.GetComponent<dd_Number> ();

			int rank1 = 0;
			int rank2 = 0;

			// For example, with rankList {10, 50, 100}: grade 0 gives 1 to 10, grade 1 gives 11 to
			// 50, and grade 2, the last, gives 51 with no upper number and hides _goKuraiUnder.
			if (grade == 0) {
				rank1 = 1;
				rank2 = rankList [grade];
			} else if (grade == rankList.Length - 1) {
				rank1 = rankList [grade - 1] + 1;
				rank2 = 0;
                _goKuraiUnder.SetActive(false);
            } else {
				rank1 = rankList [grade - 1] + 1;
				rank2 = rankList [grade];
			}

            _spriteRank1.spriteName = ScreenArena.GetRankingTextSpriteName(rank1, "arena_blackline_moji09_");
            _spriteRank2.spriteName = ScreenArena.GetRankingTextSpriteName(rank2, "arena_blackline_moji09_");
            num1.UpdateNumber(rank1.ToString(), dd_Number.NumberColor.WHITE, false);
            num1.UpdateDepth(35);
            // A zero upper bound leaves num2 untouched and hides the second rank-text sprite.
            if (rank2 != 0)
            {
                num2.UpdateNumber(rank2.ToString(), dd_Number.NumberColor.WHITE, false);
                num2.UpdateDepth(35);
            }
            else
            {
                _spriteRank2.gameObject.SetActive(false);
            }
        }
	}
}
