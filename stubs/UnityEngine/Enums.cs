// Stand-in for the Unity engine: small enums (HideFlags, SendMessageOptions, RuntimePlatform, NetworkReachability).
namespace UnityEngine
{
	[System.Flags]
	public enum HideFlags
	{
		None = 0,
		NotEditable = 8,
		HideAndDontSave = 61
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}
}
