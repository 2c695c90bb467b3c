using System;
using System.Collections;
using Table = MetadataConstants.ElementType;

/// <summary>
/// The assembly files to analyse, and the analyzers (by their Guid) that are switched off.
/// </summary>
public class AssemblyCatalog
{
	private readonly Hashtable files = new Hashtable();
	private readonly Hashtable disabledAnalyzers = new Hashtable();

	public void AddFile(string path)
	{
		files[new AssemblyFile(path)] = true;
	}

	public Hashtable GetFiles()
	{
		return files;
	}

	public void SetAnalyzerEnabled(string guid, bool enabled)
	{
		disabledAnalyzers[new Guid(guid)] = !enabled;
	}

	public bool IsAnalyzerEnabled(string guid)
	{
		return !true.Equals(disabledAnalyzers[new Guid(guid)]);
	}
}

public class AssemblyFile
{
	private readonly string path;

	public AssemblyFile(string path)
	{
		this.path = path;
	}

	public string GetPath()
	{
		return path;
	}

	public override bool Equals(object obj)
	{
		AssemblyFile other = obj as AssemblyFile;
		return other != null && path == other.path;
	}

	public override int GetHashCode()
	{
		return path.GetHashCode();
	}
}

/// <summary>
/// Where an analysis was asked for; the engine keeps it.
/// </summary>
public class AnalysisSource
{
}

public static class AttributeKind
{
	public enum Kind
	{
		Other,
		TypeDef,
		TypeRef,
		MethodDef,
		MemberRef,
		Field,
	}

	// the ECMA-335 element type codes that the analyzers compare
	public enum ElementType : byte
	{
		String = 0x0E,
	}
}

/// <summary>
/// A row of a module's metadata: a type, a method, a field or a member reference.
/// </summary>
public class MemberRef : IComparable
{
	private readonly CodedToken token;

	public MemberRef(CodedToken token)
	{
		this.token = token;
	}

	public CodedToken GetToken()
	{
		return token;
	}

	public AttributeKind.Kind GetKind()
	{
		switch (token.GetTable())
		{
			case Table.TypeDef: return AttributeKind.Kind.TypeDef;
			case Table.TypeRef: return AttributeKind.Kind.TypeRef;
			case Table.MethodDef: return AttributeKind.Kind.MethodDef;
			case Table.MemberRef: return AttributeKind.Kind.MemberRef;
			case Table.Field: return AttributeKind.Kind.Field;
		}
		return AttributeKind.Kind.Other;
	}

	public int CompareTo(object obj)
	{
		return token.CompareTo(((MemberRef)obj).token);
	}

	public override bool Equals(object obj)
	{
		MemberRef other = obj as MemberRef;
		return other != null && token.CompareTo(other.token) == 0;
	}

	public override int GetHashCode()
	{
		return token.GetHashCode();
	}
}

/// <summary>
/// The type of a parameter in a signature.
/// </summary>
public class TypeRef
{
	private readonly TypeSig type;

	public TypeRef(TypeSig type)
	{
		this.type = type;
	}

	public AttributeKind.ElementType GetElementType()
	{
		return (AttributeKind.ElementType)(byte)type.GetElementType();
	}

	public CodedToken GetTypeToken()
	{
		TypeDefOrRefSig named = type as TypeDefOrRefSig;
		return named == null ? null : named.GetTypeDefOrRef();
	}
}

/// <summary>
/// The signature of a called method.
/// </summary>
public class CallSite
{
	private readonly MethodSignature signature;

	public CallSite(MethodSignature signature)
	{
		this.signature = signature;
	}

	public MethodSig[] GetParameters()
	{
		return signature.Parameters;
	}

	public MethodSignature GetSignature()
	{
		return signature;
	}
}
