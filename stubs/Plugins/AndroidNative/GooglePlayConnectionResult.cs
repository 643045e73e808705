// Stand-in for the Android Native plug-in's GooglePlayConnectionResult: the answer to a Google Play sign-in.
public class GooglePlayConnectionResult
{
	public readonly bool IsSuccess;

	public GooglePlayConnectionResult(bool success)
	{
		IsSuccess = success;
	}
}
