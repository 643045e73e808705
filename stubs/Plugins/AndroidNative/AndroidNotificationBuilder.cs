// Stand-in for the Android Native plug-in's AndroidNotificationBuilder: one local notification, due after time seconds.
public class AndroidNotificationBuilder
{
	public readonly int Id;
	public readonly string Title;
	public readonly string Message;
	public readonly int Time;

	public AndroidNotificationBuilder(int id, string title, string message, int time)
	{
		Id = id;
		Title = title;
		Message = message;
		Time = time;
	}
}
