/*
 * Chooses the stream direction, with Decompress fixed at 0 and Compress at 1.
 */
namespace Unity.IO.Compression
{
	public enum CompressionMode
	{
		Decompress = 0,
		Compress = 1
	}
}
