// Stand-in for LWF's Utility: a movie's position inside its parent, in LWF units.
namespace LWF
{
	public static class Utility
	{
		public static float GetX(Movie movie)
		{
			return movie.x;
		}

		public static float GetY(Movie movie)
		{
			return movie.y;
		}
	}
}
