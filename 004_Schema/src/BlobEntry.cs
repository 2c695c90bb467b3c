using System;

public abstract class BlobEntry
{
    protected readonly CustomAttribute moduleContext;
    protected readonly MemberResolver scopeRef;
    protected readonly byte[] data;
    protected readonly uint offset;

    public abstract uint Length { get; }
    public abstract void Accept(ISignatureVisitor visitor);

    public BlobEntry(CustomAttribute tablesHeap, MemberResolver parent, byte[] bytes) : this(tablesHeap, parent, bytes, 0)
    {
    }
    public BlobEntry(CustomAttribute tablesHeap, MemberResolver parent, byte[] bytes, uint offset)
    {
        moduleContext = tablesHeap;
        scopeRef = parent;
        data = bytes;

        if (data == null || data.Length == 0)
            throw new ArgumentNullException();

        this.offset = offset;
    }

    public CustomAttribute Context()
    {
        return moduleContext;
    }
    public MemberResolver Scope()
    {
        return scopeRef;
    }
}
