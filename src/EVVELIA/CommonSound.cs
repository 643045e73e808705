/*
 * Names a sound effect id, played when the sell list picks a character.
 */
namespace EVVELIA
{
	public class CommonSound
	{
		public class Action
		{
			public const int BUTTON = 2;
		}
	}
}
