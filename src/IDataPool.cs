
/// <summary>
/// Marks a class that jsonrpc_client maps a server reply onto, field by field.
/// </summary>
public interface IDataPool {
}
