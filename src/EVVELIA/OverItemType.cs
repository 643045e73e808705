namespace EVVELIA
{
	/// <summary>
	/// Values of dd_DataCommon.itemovertype: which storage is full.
	/// </summary>
	public enum OverItemType
	{
		Item	= 0,
		Weapon	= 1,
	}
}
