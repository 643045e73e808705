// Stand-in for the Android Native plug-in's GooglePlaySavedGamesManager (cloud save). Saved games need a signed-in
// player, and sign-in (GooglePlayConnection) answers not connected: there are none, and a save or a load fails as the
// plug-in's does without a connection.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
	public static event Action<GP_SnapshotConflict> ActionConflict;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

	public List<GP_SnapshotMeta> AvailableGameSaves
	{
		get { return new List<GP_SnapshotMeta>(); }
	}

	public void LoadAvailableSavedGames()
	{
		Debug.Log("GooglePlaySavedGamesManager.LoadAvailableSavedGames: not connected");
		NativeMessageQueue.Post(() => ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult(false)));
	}

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long playedTime)
	{
		Debug.Log("GooglePlaySavedGamesManager.CreateNewSnapshot " + name + ": not connected");
		NativeMessageQueue.Post(() => ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(false, null)));
	}

	public void LoadSpanshotByName(string name)
	{
		Debug.Log("GooglePlaySavedGamesManager.LoadSpanshotByName " + name + ": not connected");
		NativeMessageQueue.Post(() => ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(false, null)));
	}

	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
	{
		Debug.Log("GooglePlaySavedGamesManager.ShowSavedGamesUI " + title + ": not connected");
	}
}
