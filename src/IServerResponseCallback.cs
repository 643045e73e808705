
/// <summary>
/// A callback object that takes OnServerResponse(string) when a call is answered.
/// </summary>
public interface IServerResponseCallback {
}
