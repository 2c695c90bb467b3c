/*
 * Holds the raw signature bytes that every blob-based signature class parses, together with the
 * metadata context and resolving scope passed in. Subclasses parse these bytes in their
 * constructors and report how many bytes they consumed through Length.
 */
using System;

public abstract class BlobEntry
{
    protected readonly MetadataRoot moduleContext;
    protected readonly MemberResolver scopeRef;
    protected readonly byte[] data;
    protected readonly uint offset;

    public abstract uint Length { get; }
    public abstract void Accept(ISignatureVisitor visitor);

    public BlobEntry(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : this(tablesHeap, parent, bytes, 0)
    {
    }
    public BlobEntry(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes, uint offset)
    {
        moduleContext = tablesHeap;
        scopeRef = parent;
        data = bytes;

        // A null array and a zero-length array both raise ArgumentNullException, so subclasses can
        // read data[0] without checking.
        if (data == null || data.Length == 0)
            throw new ArgumentNullException();

        this.offset = offset;
    }

    public MetadataRoot Context()
    {
        return moduleContext;
    }
    public MemberResolver Scope()
    {
        return scopeRef;
    }
}
