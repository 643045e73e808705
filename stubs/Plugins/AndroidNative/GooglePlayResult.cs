// Stand-in for the Android Native plug-in's GooglePlayResult: whether a Google Play services call succeeded.
public class GooglePlayResult
{
	public readonly bool isSuccess;

	public GooglePlayResult(bool success)
	{
		isSuccess = success;
	}
}
