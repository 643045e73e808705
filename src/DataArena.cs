/*
 * Holds arena state shared through the static root instance: the selected arena, the chosen rival,
 * the rule list used by the rules dialog and the running total-reward data. It also provides
 * lookups that turn rank and result codes into text and sprite names.
 */
using UnityEngine;

public class DataArena
{
    public static readonly DataArena root = new DataArena();

    public arena_t _SelectedArena;

    public RuleData[] _ListRuleData;

    // 選んだ対戦相手
    public arena_battle_list_t _selectRival;

    public DataArena()
	{
		// Client text ids 1 to 7 are paired by index with these sprite names, so both arrays must
		// keep the same length and order, because the loop walks _ruleList and indexes _graIdList
		// with the same i.
		int[] _ruleList = { 1, 2, 3, 4, 5, 6, 7 };
		string[] _graIdList = { "button_moji_08_arena", "button_moji_08_participation", "button_moji_08_rule", "button_moji_08_battle", "button_moji_08_chain", "button_moji_08_change" , "button_moji_08_arena_token"};

		_ListRuleData = new RuleData[_ruleList.Length];
		for (int i = 0; i < _ruleList.Length; ++i) {
			staticdata.clientText sdText = EVVELIA.dd_DataPool.root.GetSDClientTextData (_ruleList [i]);
			_ListRuleData [i] = new RuleData (sdText.title, sdText.message, _graIdList [i]);
		}
	}

    // 累計報酬 IDリスト
    public string[] _arenaTotalRewardId;
    public int[] _arenaTotalRewardNum;
    public int[] _arenaTotalRewardPoint;
    /// <summary>
    /// Index of the next total reward to show; DialogArenaTotalReward reads the three arrays above
    /// at this index and reopens while it stays below _totalPointRewardMax.
    /// </summary>
    public int _totalPointRewardNum;
    public int _totalPointRewardMax;

    // Speedup
    public bool _speedup;

    public string GetArenaPlayerRankText(int rank)
    {
		string ret = string.Empty;

        // Rank 1 gives "S+", stepping down to 9 for "E"; any other value gives an empty string.
        switch (rank)
        {
            case 1:
				ret = "S+";
				break;
			case 2:
				ret = "S";
				break;
			case 3:
				ret = "A+";
				break;
			case 4:
				ret = "A";
				break;
			case 5:
				ret = "B+";
				break;
			case 6:
				ret = "B";
				break;
			case 7:
				ret = "C";
            	break;
            case 8:
				ret = "D";
	            break;
            case 9:
				ret = "E";
            	break;
            default:
				ret = string.Empty;
	            break;
        }

		return ret;
    }

    public string GetResultSpriteName(int result)
    {
        string ret = string.Empty;

        // 1 gives the win sprite and 0 the lose sprite; any other value leaves the name empty.
        switch (result)
        {
            case 1:
                ret = "arena_result_win";
                break;
            case 0:
                ret = "arena_result_lose";
                break;
        }

        return ret;
    }
}
