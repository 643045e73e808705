/*
 * Adds dungeon scores into a caller-supplied array indexed by TYPE, changing it in place so the
 * owner's array sees every addition. Each Add method also plays a score effect at the stored
 * position and invokes the update callback. SetScoreUpdateMethod must therefore run before any
 * Add, or invoking the null delegate throws. Per-floor totals are tracked apart from the array and
 * cleared by ResetFloorResultScore.
 */
using System;
using UnityEngine;

public class DungeonScore
{
	public enum TYPE
	{
		FLOOR = 0,
		ACTION = 1,
		GOLD = 2,
		ENEEMY = 3,
		MAX = 4,
	}

	private int _floorSumScore;
	private int _floorClearScore;
	private int[] _scoreList;
	private float _rate;
	private Vector3 _scorePos;
	private System.Action<string> _updateScore;

	public DungeonScore(int[] scoreList)
	{
		_scoreList = scoreList;
	}

	public void SetScoreUpdateMethod(Vector3 pos, System.Action<string> updateScore)
	{
		_scorePos = pos;
		_updateScore = updateScore;
	}

	public void SetDungeonScore(int[] scoreList)
	{
		_scoreList = scoreList;
	}

	public int GetSumScore()
	{
		int sum = 0;
		for (int i = 0; i < (int)TYPE.MAX; i++)
		{
			sum += _scoreList[i];
		}
		return sum;
	}

	public int GetFloorSumScore()
	{
		return _floorSumScore;
	}

	public int GetFloorClearScore()
	{
		return _floorClearScore;
	}

	public void ResetFloorResultScore()
	{
		_floorClearScore = 0;
		_floorSumScore = 0;
	}

	public int[] GetScoreList()
	{
		return _scoreList;
	}

	/// <summary>
	/// The rate is given in percent, so 150 becomes 1.5. Until this is called, the rate is 0.
	/// </summary>
	public void SetScoreRate(int rate)
	{
		_rate = rate / 100f;
	}

	public void AddFloorScore(int num)
	{
		_scoreList[(int)TYPE.FLOOR] += num;
		// The floor clear score is replaced rather than accumulated.
		_floorClearScore = num;
		EVVELIA.RootController.root.effectController.SetScoreEffect(_scorePos, num);
		_updateScore("AddFloorScore");
	}

	public void AddActionScore(int num)
	{
		_scoreList[(int)TYPE.ACTION] += num;
		_floorSumScore += num;
		EVVELIA.RootController.root.effectController.SetScoreEffect(_scorePos, num);
		_updateScore("AddActionScore");
	}

	public void AddGoldScore(int num)
	{
		_scoreList[(int)TYPE.GOLD] += num;
		_floorSumScore += num;
		EVVELIA.RootController.root.effectController.SetScoreEffect(_scorePos, num);
		_updateScore("AddGoldScore");
	}

	public void AddEnemyScore(int num)
	{
		// Enemy score is floored after scaling: num 25 at rate 1.5 stores 37. The floor sum still
		// adds the raw 25.
		int score = Mathf.FloorToInt(num * _rate);
		_scoreList[(int)TYPE.ENEEMY] += score;
		_floorSumScore += num;
		EVVELIA.RootController.root.effectController.SetScoreEffect(_scorePos, score);
		_updateScore("AddEnemyScore");
	}
}
