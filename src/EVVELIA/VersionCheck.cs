/*
 * Declares an empty class with no members.
 */
namespace EVVELIA
{
	public class VersionCheck
	{
	}
}
