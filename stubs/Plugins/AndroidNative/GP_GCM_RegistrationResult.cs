// Stand-in for the Android Native plug-in's GP_GCM_RegistrationResult: the push registration answer and its device id.
public class GP_GCM_RegistrationResult : GooglePlayResult
{
	public readonly string RegistrationDeviceId;

	public GP_GCM_RegistrationResult(bool success, string registrationDeviceId) : base(success)
	{
		RegistrationDeviceId = registrationDeviceId;
	}
}
