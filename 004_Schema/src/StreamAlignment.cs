/*
 * Moves a reader forward to the next multiple of an alignment and returns that position, so
 * position 13 with alignment 4 becomes 16.
 */
using System.IO;

public sealed class StreamAlignment
{
    internal static long AlignToBoundary(BinaryReader binaryReader, int alignment)
    {
        long remainder = binaryReader.BaseStream.Position % alignment;
        if (remainder > 0)
        {
            binaryReader.BaseStream.Seek(alignment - remainder, SeekOrigin.Current);
        }

        return binaryReader.BaseStream.Position;
    }
}
