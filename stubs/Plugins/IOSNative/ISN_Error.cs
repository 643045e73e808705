// Stand-in for the iOS Native plug-in's ISN_Error: an error code and its description.
public class ISN_Error
{
	public readonly int Code;
	public readonly string Description;

	public ISN_Error(int code, string description)
	{
		Code = code;
		Description = description;
	}
}
