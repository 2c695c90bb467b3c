/*
 * Wraps a single type read from a blob and delegates Length and ToString to that parsed TypeSig.
 */
using System;

public class TypeSpecSignature : BlobEntry
{
    private TypeSig typeSpec;

    public TypeSpecSignature(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes)
    {
        // Reading starts at the stored offset, which this constructor always leaves at 0. Unlike
        // the flagged signatures, there is no leading convention byte to skip.
        uint pos = offset;
        typeSpec = TypeSig.ReadSignature(this, bytes, ref pos);
        if (typeSpec == null)
            throw new NullReferenceException();
    }

    public override uint Length
    {
        get { return typeSpec.GetByteLength(); }
    }
    public TypeSig TypeSpec
    {
        get { return typeSpec; }
    }
    public override void Accept(ISignatureVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitTypeSpecSignature(this);
    }
    public override string ToString()
    {
        return typeSpec.ToString();
    }
}
