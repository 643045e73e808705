// Stand-in for the Chartboost SDK's CBLocation: a named place in the game where an ad may show.
namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string _name;

		CBLocation(string name)
		{
			_name = name;
		}

		public override string ToString()
		{
			return _name;
		}
	}
}
