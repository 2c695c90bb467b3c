/*
 * Immutable key that pairs an integer order with a type token. Equality needs both to match, and
 * the hash is their sum: index 3 with a token hash of 10 gives 13.
 */
using System;

public class IndexedTypeKey
{
    private readonly int index;
    private readonly CodedToken typeRef;

    public IndexedTypeKey(int order, CodedToken type)
    {
        index = order;
        typeRef = type;
    }

    public int Index()
    {
        return index;
    }
    public CodedToken TypeRef()
    {
        return typeRef;
    }

    public override bool Equals(object obj)
    {
        // Comparing GetType rejects instances of subclasses.
        if (obj == null || GetType() != obj.GetType()) return false;
        IndexedTypeKey comp = obj as IndexedTypeKey;
        return (index == comp.Index()
            && typeRef.Equals(comp.TypeRef()));
    }
    public override int GetHashCode()
    {
        return index + typeRef.GetHashCode();
    }
}
