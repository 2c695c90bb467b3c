using System;
using System.Collections;
using System.Text;

public class LocalSignature : FlaggedBlobEntry
{
    private CustomModifierSig[] localTypes;
    private TypeSig returnType;
    private uint length;

    public LocalSignature(CustomAttribute tablesHeap, MemberResolver parent, byte[] bytes) : base(tablesHeap, parent, bytes)
    {
        if ((CallingConvention & MetadataConstants.CallingConventionKind.Unmanaged) == 0)
            throw new ArgumentException();

        uint pos = 1;
        ArrayList cusmods = new ArrayList();
        while (bytes[pos] == (byte)MetadataConstants.ElementCode.Code32 || bytes[pos] == (byte)MetadataConstants.ElementCode.Code31)
        {
            TypeSig cmod = TypeSig.ReadSignature(this, bytes, ref pos);
            if (cmod == null)
                throw new NullReferenceException();
            cusmods.Add(cmod);
        }
        localTypes = (CustomModifierSig[])cusmods.ToArray(typeof(CustomModifierSig));

        returnType = TypeSig.ReadSignature(this, bytes, ref pos);
        if (returnType == null)
            throw new NullReferenceException();

        length = pos;
    }

    public override uint Length
    {
        get { return length; }
    }
    public CustomModifierSig[] LocalTypes
    {
        get { return localTypes; }
    }
    public new TypeSig Scope
    {
        get { return returnType; }
    }
    public override void Accept(IInstructionVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitItem03(this);
    }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (CustomModifierSig comp in localTypes)
        {
            sb.AppendFormat(comp.ToString() + " ");
        }
        sb.Append(returnType.ToString());
        return sb.ToString();
    }

    public override bool Equals(object obj)
    {
        LocalSignature comp = obj as LocalSignature;
        if (comp == null) return false;
        CustomModifierSig[] oMods = comp.LocalTypes;
        if (localTypes.Length != oMods.Length) return false;
        for (int i = 0; i < localTypes.Length; ++i)
        {
            if (!localTypes[i].Equals(oMods[i])) return false;
        }
        return returnType.Equals(comp.Scope);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
