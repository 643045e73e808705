/*
 * Shows a reward character at its maximum stats. A character prefab is placed at the marker, HP,
 * SPD, ATK and DEF come from the max-level data, and the leader and active skill texts are filled
 * from the static skill table only when the character can awaken.
 */
namespace EVVELIA
{
    using UnityEngine;

    // アリーナ報酬 キャラ表示
    public class ArenaRewardChara : MonoBehaviour
    {
        public GameObject _prefabChara;
        public GameObject _goCharaPos;

        public UILabel _labelLeaderSkillTitle;                      // リーダースキル名前
        public UILabel _labelLeaderSkillDetail;                     // リーダースキル詳細
        public UILabel _labelActiveSkillTitle;                      // アクティブスキル名前
        public UILabel _labelActiveSkillDetail;                     // アクティブスキル詳細

        public dd_Number _numHP;                                    // HP
        public dd_Number _numSPD;                                   // SPD
        public dd_Number _numATK;                                   // ATK
        public dd_Number _numDEF;                                   // DEF

        public UILabel _labelTitle;
        public UILabel _labelName;
        public UILabel _labelTitleEng;
        public UILabel _labelNameEng;

        public GameObject _goLeaderSkill;
        public GameObject _goActiveSkill;

        public UILabel _labelWarning;

        public void UpdateChara(staticdata.chara sdChara)
        {
            // Every stat shown below comes from this max-level data, which is built from the
            // static record rather than from the player's own characters.
            chara_t chara = dd_DataPool.root.GetMaxCharaData(sdChara);

            GameObject go = NGUITools.AddChild(_goCharaPos, _prefabChara);
            dd_Character script = go.GetComponent<dd_Character>();
            script.Initialize();
            script.SetCharaData(chara, sdChara);

            _numHP.UpdateNumber(chara.hp.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numSPD.UpdateNumber(chara.spd.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numATK.UpdateNumber(chara.atk.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numDEF.UpdateNumber(chara.def.ToString(), dd_Number.NumberColor.BASECOLOR);

            // When awake_limit is 0 or less, the skill labels and blocks are left untouched and
            // keep whatever the prefab holds.
            if (sdChara.awake_limit > 0)
            {
                staticdata.skillfix dataSkill = null;
                dataSkill = dd_DataPool.root.GetSDSkillFixData(sdChara.l_skill);
                if (dataSkill != null)
                {
                    _labelLeaderSkillTitle.text = dataSkill.skillname;
                    _labelLeaderSkillDetail.text = dataSkill.text;
                }
                else
                {
                    // A skill id with no static entry hides that whole skill block instead of
                    // showing empty labels.
                    _goLeaderSkill.SetActive(false);
                }

                dataSkill = dd_DataPool.root.GetSDSkillFixData(sdChara.a_skill);
                if (dataSkill != null)
                {
                    _labelActiveSkillTitle.text = dataSkill.skillname;
                    _labelActiveSkillDetail.text = dataSkill.text;
                }
                else
                {
                    _goActiveSkill.SetActive(false);
                }
            }

            // Only the Eng labels are refilled afterwards, so _labelTitle and _labelName stay
            // empty; the warning label is also cleared, so no max-level notice appears in this
            // view.
            _labelTitle.text = string.Empty;
            _labelName.text = string.Empty;
            _labelTitleEng.text = string.Empty;
            _labelNameEng.text = string.Empty;

            // Index 0 of the static title and name arrays is the text used.
            _labelTitleEng.text = sdChara.title[0];
            _labelNameEng.text = sdChara.name[0];

            // レベル最大値で表示注意
            _labelWarning.text = string.Empty;
        }
    }
}
