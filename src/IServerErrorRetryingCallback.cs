
/// <summary>
/// A callback object that takes OnServerErrorRetrying() before a failed call is sent again.
/// </summary>
public interface IServerErrorRetryingCallback {
}
