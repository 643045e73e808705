// Stand-in for the Android Native plug-in's TWResult: whether a Twitter call succeeded.
public class TWResult
{
	public readonly bool IsSucceeded;
	public readonly string data;

	public TWResult(bool succeeded, string data)
	{
		IsSucceeded = succeeded;
		this.data = data;
	}
}
