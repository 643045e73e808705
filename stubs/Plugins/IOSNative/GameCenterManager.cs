// Stand-in for the iOS Native plug-in's GameCenterManager: nobody is signed in to Game Center, so there is no player.
using System;

public static class GameCenterManager
{
	public static event Action<ISN_Result> OnScoreSubmitted;

	public static GK_Player Player
	{
		get { return null; }
	}
}
