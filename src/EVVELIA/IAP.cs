namespace EVVELIA
{
	public class IAP
	{
		/// <summary>
		/// Values of LocalStore.ChargeType. 0 means no age bracket has been chosen yet.
		/// </summary>
		public class MEDIA
		{
			public const int IAP_NOT_USE = 0;
		}
	}
}
