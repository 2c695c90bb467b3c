/// <summary>
/// A permission set blob of the DeclSecurity table.
/// </summary>
public class DeclSecurity : BlobEntry
{
    public DeclSecurity(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes)
    {
    }

    public override uint Length
    {
        get { return (uint)data.Length; }
    }

    public override void Accept(ISignatureVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitDeclSecurity(this);
    }
}
