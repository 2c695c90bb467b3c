/*
 * Parses a blob that holds a count followed by that many types, all read as MethodSig entries with
 * one cursor. Types exposes them in order, and Length is the final cursor position.
 */
using System.Collections;

public class TypeListSignature : BlobEntry
{
    private MethodSig[] types;
    private uint length;

    public TypeListSignature(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes)
    {
        uint start = 0;
        uint pos = start;
        // Byte 0 is skipped without any check, since this class does not derive from
        // FlaggedBlobEntry.
        pos++;
        uint p = MetadataHeap.ReadCompressedUInt(data, pos);
        pos += MetadataHeap.LengthPrefixSize(p);
        // Each entry needs at least one byte, so a count larger than the bytes left is rejected.
        if (p > data.Length - pos)
            throw new System.ArgumentException();
        ArrayList cusmods = new ArrayList();
        for (int i = 0; i < p; ++i)
        {
            MethodSig nco = new MethodSig(this, data, ref pos, false);
            cusmods.Add(nco);
        }
        types = (MethodSig[])cusmods.ToArray(typeof(MethodSig));
        length = pos - start;
    }

    public MethodSig[] Types
    {
        get { return types; }
    }
    public override uint Length
    {
        get { return length; }
    }
    public override void Accept(ISignatureVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitTypeListSignature(this);
    }
}
