/*
 * Parses a method signature blob in order: the convention byte, an optional generic count, a
 * parameter count, the return type and then each parameter. A vararg sentinel is recorded where it
 * appears. One cursor runs through the MethodSig reads. The parsed parts drive Equals and
 * ToString, and ToString can also look up generic parameter names through the metadata context and
 * scope.
 */
using System;
using System.Collections;
using System.Text;

public class MethodSignature : FlaggedBlobEntry
{
    private readonly uint genericCount;
    private MethodSig returnType;
    private MethodSig[] parameters;
    private SentinelSignature sentinel;
    private uint length;

    public MethodSignature(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes) : this(tablesHeap, parent, bytes, 0)
    {
    }
    public MethodSignature(MetadataRoot tablesHeap, MemberResolver parent, byte[] bytes, uint offset) : base(tablesHeap, parent, bytes, offset)
    {
        // This increments the parameter, not the field, to skip the convention byte. Because
        // startOffset is taken after it, Length excludes that byte.
        offset++;
        uint startOffset = offset;
        // The generic count comes before the parameter count only when the Generic bit (0x10) is
        // set.
        if (IsGeneric)
        {
            genericCount = MetadataHeap.ReadCompressedUInt(data, offset);
            offset += MetadataHeap.LengthPrefixSize(genericCount);
        }

        uint p = MetadataHeap.ReadCompressedUInt(data, offset);
        offset += MetadataHeap.LengthPrefixSize(p);
        // Each parameter needs at least one byte, so a count larger than the bytes remaining is
        // rejected.
        if (p > data.Length - offset)
            throw new ArgumentException();

        returnType = new MethodSig(this, data, ref offset, true);

        ArrayList types = new ArrayList();
        for (int i = 0; i < p; ++i)
        {
            // When the VarArg mask matches and the next byte is SENTINEL (0x41), a sentinel is
            // built with index i and its bytes are skipped. Parameter i is still read after it,
            // and a later sentinel replaces an earlier one.
            if (IsVarArg && data[offset] == (byte)MetadataConstants.ElementCode.SENTINEL)
            {
                sentinel = new SentinelSignature(this, i);
                offset += sentinel.GetByteLength();
            }

            MethodSig co = new MethodSig(this, data, ref offset, false);
            types.Add(co);
        }
        parameters = (MethodSig[])types.ToArray(typeof(MethodSig));
        // For example, with offset 0 the value of startOffset is 1, so a blob whose cursor ends at
        // 9 gets Length 8.
        length = offset - startOffset;
    }

    public override uint Length
    {
        get { return length; }
    }
    public bool IsGeneric
    {
        get
        {
            return (CallingConvention & MetadataConstants.CallingConventionKind.Generic) != 0;
        }
    }
    public bool IsVarArg
    {
        get
        {
            return (CallingConvention & MetadataConstants.CallingConventionKind.VarArg) != 0;
        }
    }
    public uint GenericCount
    {
        get
        {
            return genericCount;
        }
    }
    public MethodSig ReturnType
    {
        get
        {
            return returnType;
        }
    }
    public MethodSig[] Parameters
    {
        get
        {
            return parameters;
        }
    }
    public SentinelSignature Sentinel
    {
        get
        {
            return sentinel;
        }
    }

    public override void Accept(ISignatureVisitor visitor)
    {
        if (visitor != null)
            visitor.VisitMethodSignature(this);
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(returnType.ToString());
        // Generic names are taken from the context's generic parameters for the scope's root type,
        // and only when both the context and scope are set. An empty result adds no brackets.
        // Output looks like "R<T, U>(A, B)".
        if (IsGeneric && moduleContext != null && scopeRef != null)
        {
            CodedToken[] nResult = moduleContext.GetGenericParameters(scopeRef.RootType());
            for (int i = 0; i < nResult.Length; ++i)
            {
                CodedToken tti = nResult[i];
                if (i == 0) sb.Append("<");
                if (i > 0) sb.Append(", ");
                sb.Append(moduleContext.ConvertNameType(tti));
            }
            if (nResult.Length > 0) sb.Append(">");
        }
        sb.Append("(");
        for (int j = 0; j < parameters.Length; ++j)
        {
            MethodSig comp = parameters[j];
            if (j > 0) sb.Append(", ");
            sb.Append(comp.ToString());
        }
        sb.Append(")");
        return sb.ToString();
    }

    /// <summary>
    /// Two signatures are equal when the generic flag and count, the return type, each parameter in
    /// order, and the sentinel all match. A null sentinel equals only a null one.
    /// </summary>
    public override bool Equals(object obj)
    {
        MethodSignature comp = obj as MethodSignature;
        if (comp == null) return false;
        if (IsGeneric != comp.IsGeneric || genericCount != comp.GenericCount) return false;
        if (!returnType.Equals(comp.ReturnType)) return false;
        if (parameters.Length != comp.Parameters.Length) return false;
        for (int i = 0; i < parameters.Length; ++i)
        {
            if (!parameters[i].Equals(comp.Parameters[i])) return false;
        }
        if (sentinel == null) return (comp.Sentinel == null);
        return sentinel.Equals(comp.Sentinel);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
