/*
 * Parses a local-variables signature: a convention byte, a count, and then for each local a run of
 * TypeSig entries. Each run ends with the first entry that is not a modifier or pinned marker.
 * Every local becomes one TypeSig array in TypeLists, kept in order.
 */
using System;
using System.Collections;
using System.Text;

public class LocalsSignature : FlaggedBlobEntry
{
    private ArrayList typeLists;
    private uint length;

    public LocalsSignature(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes)
    {
        // The first byte must share a bit with LocalSig (0x07); otherwise the constructor throws
        // ArgumentException.
        if ((CallingConvention & MetadataConstants.CallingConventionKind.LocalSig) == 0)
            throw new ArgumentException();

        uint pos = 1;
        uint p = MetadataHeap.ReadCompressedUInt(data, pos);
        pos += MetadataHeap.LengthPrefixSize(p);
        // Each local needs at least one byte, so a count larger than the bytes left is rejected
        // before anything is allocated.
        if (p > data.Length - pos)
            throw new ArgumentException();

        typeLists = new ArrayList((int)p);
        ArrayList cusmods = new ArrayList();
        for (int i = 0; i < p; ++i)
        {
            // The scratch list is reused for every local; ToArray copies it before the next Clear
            // runs.
            cusmods.Clear();
            TypeSig temp;
            // Reading continues while the entry just read is CMOD_OPT, CMOD_REQD or PINNED, so
            // each array ends with the local's own type, for example [PINNED, type].
            do
            {
                temp = TypeSig.ReadSignature(this, data, ref pos);
                if (temp == null) throw new NullReferenceException();
                cusmods.Add(temp);
            }
            while (temp.GetElementType() == MetadataConstants.ElementCode.CMOD_OPT || temp.GetElementType() == MetadataConstants.ElementCode.CMOD_REQD || temp.GetElementType() == MetadataConstants.ElementCode.PINNED);

            TypeSig[] apts = (TypeSig[])cusmods.ToArray(typeof(TypeSig));
            typeLists.Add(apts);
        }
        length = pos;
    }

    public override uint Length
    {
        get { return length; }
    }
    public ArrayList TypeLists
    {
        get { return typeLists; }
    }

    public override void Accept(ISignatureVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitLocalsSignature(this);
    }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (TypeSig[] types in typeLists)
        {
            foreach (TypeSig type in types)
                sb.Append(" " + type.ToString());
        }
        return sb.ToString();
    }
}
