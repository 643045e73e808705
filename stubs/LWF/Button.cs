// Stand-in for LWF's Button: the button an event came from (the stand-in's timelines raise events from movies only).
namespace LWF
{
	public class Button
	{
	}
}
