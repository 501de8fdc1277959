/*
 * Defines enums selecting compression direction and the three block kinds of a deflate stream.
 */
using Unity.IO.Compression;

namespace Unity.IO.Compression
{
    public enum CompressionMode
    {
        Decompress,
        Compress
    }
}

namespace Unity.IO.Compression
{
    internal enum BlockType
    {
        Uncompressed = 0,
        Static = 1,
        Dynamic = 2,
    }
}
