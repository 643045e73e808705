/*
 * Static singleton that carries the selected friend, dialog type and list-update callback into
 * friend dialogs.
 */
using System;

public class DataFriend {
	public quest_helper_t _friendData;
	public int _dialogType;
    public Action<int> _updateFriendList;

	public static readonly DataFriend root = new DataFriend();
}
