/*
 * Adds to BlobEntry a calling-convention view of the blob's first byte. Subclasses test that byte
 * with bitwise masks before they parse anything else.
 */
using System;

public abstract class FlaggedBlobEntry : BlobEntry
{
    public FlaggedBlobEntry(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes, 0)
    {
    }
    public FlaggedBlobEntry(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes, uint offset) : base(tablesHeap, parent, bytes, offset)
    {
    }

    public MetadataConstants.CallingConventionKind CallingConvention
    {
        get
        {
            // This always reads byte 0 of data, whatever offset the constructor received.
            return (MetadataConstants.CallingConventionKind)data[0];
        }
    }

    public override string ToString()
    {
        // Enum.GetName returns null for a byte that matches no member exactly, for example 0x22.
        return Enum.GetName(typeof(MetadataConstants.CallingConventionKind), data[0]);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
