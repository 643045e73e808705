namespace EVVELIA
{
	public class ResourceDefine
	{
		/// <summary>
		/// Indexes of the reward icon prefabs handed to CreateRewardIcon.AddRewardItem.
		/// </summary>
		public enum Enum
		{
			RECEIVE_ITEM_ICON,
			RECEIVE_CHARA,
		}
	}
}
