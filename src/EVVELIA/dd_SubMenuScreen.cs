namespace EVVELIA
{
	/// <summary>
	/// Only its sub-menu entry is used, by ButtonSubMenu.ButtonUpdate; the town screen's own
	/// sub menus use TownTopScreen.InvokeScreenMap.
	/// </summary>
	public class dd_SubMenuScreen
	{
		public class InvokeScreenMap
		{
			public string _iconName;
			public string _labelName;
			public string _labelText;

			public InvokeScreenMap( string iconName, string labelName, string labelText )
			{
				_iconName = iconName;
				_labelName = labelName;
				_labelText = labelText;
			}
		}
	}
}
