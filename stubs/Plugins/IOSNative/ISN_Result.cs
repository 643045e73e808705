// Stand-in for the iOS Native plug-in's ISN_Result: whether a call succeeded, and its error when it did not.
public class ISN_Result
{
	public readonly bool IsSucceeded;
	public readonly ISN_Error Error;

	public ISN_Result(bool succeeded, ISN_Error error = null)
	{
		IsSucceeded = succeeded;
		Error = error;
	}
}
