// Stand-in for the Android Native plug-in's GooglePlayManager (achievements, leaderboards): no player is signed in, so
// there is no player, a score submission fails and the other calls are only logged.
using System;
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GP_LeaderboardResult> ActionScoreSubmited;

	public GooglePlayerTemplate player
	{
		get { return null; }
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		Debug.Log("GooglePlayManager.SubmitScoreById " + leaderboardId + " " + score + ": not connected");
		NativeMessageQueue.Post(() => ActionScoreSubmited?.Invoke(new GP_LeaderboardResult(false)));
	}

	public void UnlockAchievementById(string achievementId)
	{
		Debug.Log("GooglePlayManager.UnlockAchievementById " + achievementId + ": not connected");
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("GooglePlayManager.ShowLeaderBoardsUI: not connected");
	}

	public void showAchievementsUI()
	{
		Debug.Log("GooglePlayManager.showAchievementsUI: not connected");
	}

	public void ResetAllAchievements()
	{
		Debug.Log("GooglePlayManager.ResetAllAchievements: not connected");
	}
}
