// Stand-in for LWF's event callback types: an event raised by a movie (or button), and a movie's life-cycle callback.
namespace LWF
{
	public delegate void EventHandler(Movie movie, Button button);

	public delegate void MovieEventHandler(Movie movie);
}
