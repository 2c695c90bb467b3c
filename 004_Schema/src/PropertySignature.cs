/*
 * Parses a property signature with one shared cursor. It reads a convention byte that must carry
 * the 0x08 bit, a parameter count, any custom modifiers, the property type, and then that many
 * parameters. ToString shows the modifiers, then the parameters in parentheses, then the type
 * after a colon, as in "(A, B) : T".
 */
using System;
using System.Collections;
using System.Text;

public class PropertySignature : FlaggedBlobEntry
{
    private CustomModifierSig[] modifiers;
    private TypeSig returnType;
    private MethodSig[] parameters;
    private uint length;

    public PropertySignature(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes)
    {
        // Only the 0x08 bit is tested, so 0x28 passes and 0x20 throws ArgumentException.
        if ((CallingConvention & MetadataConstants.CallingConventionKind.Value8) == 0)
            throw new ArgumentException();

        uint pos = 1;
        uint p = MetadataHeap.ReadCompressedUInt(data, pos);
        pos += MetadataHeap.LengthPrefixSize(p);
        // Each parameter needs at least one byte, so a count larger than the bytes remaining is
        // rejected.
        if (p > data.Length - pos)
            throw new ArgumentException();

        ArrayList cusmods = new ArrayList();
        // Modifiers sit between the count and the type and are found by peeking for CMOD_OPT
        // (0x20) or CMOD_REQD (0x1f).
        while (bytes[pos] == (byte)MetadataConstants.ElementCode.CMOD_OPT || bytes[pos] == (byte)MetadataConstants.ElementCode.CMOD_REQD)
        {
            TypeSig cmod = TypeSig.ReadSignature(this, bytes, ref pos);
            if (cmod == null)
                throw new NullReferenceException();
            cusmods.Add(cmod);
        }
        modifiers = (CustomModifierSig[])cusmods.ToArray(typeof(CustomModifierSig));

        returnType = TypeSig.ReadSignature(this, bytes, ref pos);
        if (returnType == null)
            throw new NullReferenceException();

        // The list is reused for parameters after ToArray has copied the modifiers out of it.
        cusmods.Clear();
        for (int i = 0; i < p; ++i)
        {
            MethodSig nco = new MethodSig(this, data, ref pos, false);
            cusmods.Add(nco);
        }
        parameters = (MethodSig[])cusmods.ToArray(typeof(MethodSig));

        // The cursor counts from byte 0, so Length includes the convention byte.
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
    public MethodSig[] Parameters
    {
        get { return parameters; }
    }
    public TypeSig ReturnType
    {
        get { return returnType; }
    }
    public override void Accept(ISignatureVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitPropertySignature(this);
    }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (CustomModifierSig comp in modifiers)
        {
            sb.AppendFormat(comp.ToString() + " ");
        }
        sb.Append("(");
        for (int i = 0; i < parameters.Length; ++i)
        {
            MethodSig comp = parameters[i];
            if (i > 0) sb.Append(", ");
            sb.Append(comp.ToString());
        }
        sb.Append(") : ");
        sb.Append(returnType.ToString());
        return sb.ToString();
    }
}
