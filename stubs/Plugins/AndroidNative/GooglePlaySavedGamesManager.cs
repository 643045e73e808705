// Stand-in for the Android Native plug-in's GooglePlaySavedGamesManager (cloud save): saved games are kept in memory for
// the life of the process, one per title; nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
	public static event Action<GP_SnapshotConflict> ActionConflict;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

	static readonly Dictionary<string, GP_Snapshot> _saved = new Dictionary<string, GP_Snapshot>();

	public List<GP_SnapshotMeta> AvailableGameSaves
	{
		get
		{
			List<GP_SnapshotMeta> metas = new List<GP_SnapshotMeta>();
			foreach (GP_Snapshot snapshot in _saved.Values) {
				metas.Add(snapshot.meta);
			}
			return metas;
		}
	}

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long playedTime)
	{
		GP_Snapshot snapshot = new GP_Snapshot();
		snapshot.meta.Title = name;
		snapshot.meta.Description = description;
		snapshot.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		snapshot.bytes = Encoding.UTF8.GetBytes(spanshotData);
		_saved[name] = snapshot;
		Debug.Log("GooglePlaySavedGamesManager.CreateNewSnapshot " + name + " (kept in memory)");
		NativeMessageQueue.Post(() => ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(true, snapshot)));
	}

	public void LoadSpanshotByName(string name)
	{
		GP_Snapshot snapshot;
		bool found = _saved.TryGetValue(name, out snapshot);
		NativeMessageQueue.Post(() => ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(found, snapshot)));
	}

	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
	{
		Debug.Log("GooglePlaySavedGamesManager.ShowSavedGamesUI " + title);
	}
}
