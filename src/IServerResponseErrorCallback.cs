
/// <summary>
/// A callback object that takes OnServerResponseError() when a call fails for good.
/// </summary>
public interface IServerResponseErrorCallback {
}
