/*
 * Parses a field signature blob in order: a leading calling-convention byte, then any run of
 * custom modifiers, then one field type. Every part is read through TypeSig.ReadSignature, and all
 * reads share one cursor. The parsed parts drive equality and text output, and Length is the
 * cursor's final position.
 */
using System;
using System.Collections;
using System.Text;

public class FieldSignature : FlaggedBlobEntry
{
    private CustomModifierSig[] modifiers;
    private TypeSig fieldType;
    private uint length;

    public FieldSignature(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes)
    {
        // The blob is rejected unless its first byte shares a bit with Unmanaged (0x06): 0x06
        // passes, while 0x01 throws ArgumentException.
        if ((CallingConvention & MetadataConstants.CallingConventionKind.Unmanaged) == 0)
            throw new ArgumentException();

        uint pos = 1;
        ArrayList cusmods = new ArrayList();
        // Modifiers are found by peeking at the next byte for CMOD_OPT (0x20) or CMOD_REQD (0x1f),
        // and ReadSignature moves pos past each one.
        while (bytes[pos] == (byte)MetadataConstants.ElementCode.CMOD_OPT || bytes[pos] == (byte)MetadataConstants.ElementCode.CMOD_REQD)
        {
            TypeSig cmod = TypeSig.ReadSignature(this, bytes, ref pos);
            if (cmod == null)
                throw new NullReferenceException();
            cusmods.Add(cmod);
        }
        // ArrayList.ToArray throws InvalidCastException if any item read here is not a
        // CustomModifierSig.
        modifiers = (CustomModifierSig[])cusmods.ToArray(typeof(CustomModifierSig));

        fieldType = TypeSig.ReadSignature(this, bytes, ref pos);
        if (fieldType == null)
            throw new NullReferenceException();

        // The cursor counts from byte 0, so Length includes the leading convention byte.
        length = pos;
    }

    public override uint Length
    {
        get { return length; }
    }
    public CustomModifierSig[] Modifiers
    {
        get { return modifiers; }
    }
    public TypeSig FieldType
    {
        get { return fieldType; }
    }
    public override void Accept(ISignatureVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitFieldSignature(this);
    }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (CustomModifierSig comp in modifiers)
        {
            sb.AppendFormat(comp.ToString() + " ");
        }
        sb.Append(fieldType.ToString());
        return sb.ToString();
    }

    /// <summary>
    /// Two signatures are equal when their modifiers match pairwise in the same order and their
    /// field types match; context and scope are not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        FieldSignature comp = obj as FieldSignature;
        if (comp == null) return false;
        CustomModifierSig[] oMods = comp.Modifiers;
        if (modifiers.Length != oMods.Length) return false;
        for (int i = 0; i < modifiers.Length; ++i)
        {
            if (!modifiers[i].Equals(oMods[i])) return false;
        }
        return fieldType.Equals(comp.FieldType);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
