/*
 * Combines a type token and a member name into a key whose equality and hash use both.
 */
using System;

public class TypeNameKey
{
    private readonly CodedToken typeRef;
    private readonly string name;

    public TypeNameKey(CodedToken type, string name)
    {
        typeRef = type;
        this.name = name;
    }

    public CodedToken TypeRef
    {
        get { return typeRef; }
    }
    public string Name
    {
        get { return name; }
    }

    public override bool Equals(object obj)
    {
        // Both the token and the name must be non-null, because Equals and GetHashCode call into
        // them. The runtime types must also match exactly.
        if (obj == null || GetType() != obj.GetType()) return false;
        TypeNameKey comp = obj as TypeNameKey;
        return (typeRef.Equals(comp.TypeRef)
            && name.Equals(comp.Name));
    }
    public override int GetHashCode()
    {
        return typeRef.GetHashCode() + name.GetHashCode();
    }
}
