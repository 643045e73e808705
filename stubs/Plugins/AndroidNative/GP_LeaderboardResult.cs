// Stand-in for the Android Native plug-in's GP_LeaderboardResult: the answer to a leaderboard call.
public class GP_LeaderboardResult : GooglePlayResult
{
	public GP_LeaderboardResult(bool success) : base(success)
	{
	}
}
