/*
 * Names three block encodings with their numbers fixed at 0, 1 and 2.
 */
namespace Unity.IO.Compression
{
    internal enum BlockType { Uncompressed = 0, Static = 1, Dynamic = 2 };
}
