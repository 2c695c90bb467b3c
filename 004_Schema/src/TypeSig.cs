using System;

/// <summary> 
/// Types in MetaData table
/// </summary>
public abstract class TypeSig : SigBase 
{

	/// <summary>
	/// Type of a pointer, simple, class or generic type
	/// </summary>
	private MetadataConstants.ElementCode elementType; 
	/// <summary>
	/// Type of a pointer, simple, class or generic type
	/// </summary>
	public MetadataConstants.ElementCode GetElementType()
	{
		return this.elementType; 
	}

	/// <summary>TypeSig constructor</summary> 
	public TypeSig(BlobEntry reflection, MetadataConstants.ElementCode type) : base(reflection)
	{ 
		this.elementType = type; 
	}
	/// <summary> 
	/// Equals test
	/// </summary> 
	/// <param name="other">Other type to test</param> 
	/// <returns>If it is equal to the specific other type</returns>
	public override bool Equals(object other) 
	{
		if (other == null || this.GetType() != other.GetType())
		{
			return false; 
		}
		TypeSig type = other as TypeSig; 
		return this.elementType == type.GetElementType(); 
	}
	/// <summary>
	/// Text representation of a metadata type
	/// </summary>
	/// <returns> Text representation of text metadata</returns>
	public override string ToString()
	{
		return GetElementTypeName(this.GetElementType()); 
	}

	/// <summary>
	/// Gets code of a type
	/// </summary>
	/// <returns>code of a type</returns>
	public override int GetHashCode()
	{
		return (int)this.elementType; 
	}
	/// <summary> 
	/// Parse one type code from the location
	/// </summary>
	/// <param name="reflection">The corresponding reflection data</param> 
	/// <param name="code"> Code array to parse</param> 
	/// <param name="index">Location where this type code is located</param>
	/// <returns>Type in metadata format</returns>
	public static TypeSig ReadSignature(BlobEntry reflection, byte[] code, ref uint index) 
	{
		MetadataConstants.ElementCode type = (MetadataConstants.ElementCode)code[index]; 
		index += 1; 
		switch(type)
		{
			// simple types
			case MetadataConstants.ElementCode.VOID: 
			case MetadataConstants.ElementCode.BOOLEAN: 
			case MetadataConstants.ElementCode.CHAR: 
			case MetadataConstants.ElementCode.I: 
			case MetadataConstants.ElementCode.U:
			case MetadataConstants.ElementCode.I1: 
			case MetadataConstants.ElementCode.U1: 
			case MetadataConstants.ElementCode.I2: 
			case MetadataConstants.ElementCode.U2: 
			case MetadataConstants.ElementCode.I4: 
			case MetadataConstants.ElementCode.U4:
			case MetadataConstants.ElementCode.I8: 
			case MetadataConstants.ElementCode.U8: 
			case MetadataConstants.ElementCode.R4: 
			case MetadataConstants.ElementCode.R8: 
			case MetadataConstants.ElementCode.STRING:
			case MetadataConstants.ElementCode.OBJECT: 
			case MetadataConstants.ElementCode.TYPEDBYREF: 
			{ 
				return new PrimitiveSig(reflection, type); 
			}
			// pointer type
			case MetadataConstants.ElementCode.PTR:
			{ 
				return new PointerSig(reflection, code, ref index); 
			}
			// by-reference type
			case MetadataConstants.ElementCode.BYREF: 
			{
				return new ByRefSig(reflection, code, ref index);
			}
			// class or value type
			case MetadataConstants.ElementCode.VALUETYPE: 
			case MetadataConstants.ElementCode.CLASS:
			{ 
				return new TypeDefOrRefSig(reflection, type, code, ref index); 
			}
			// generic parameters
			case MetadataConstants.ElementCode.VAR: 
			case MetadataConstants.ElementCode.MVAR: 
			{
				return TypeSig.ResolveGenericVar(reflection, type, code, ref index); 
			}
			case MetadataConstants.ElementCode.ARRAY: 
			{ 
				return new ArraySig(reflection, code, ref index); 
			}
			case MetadataConstants.ElementCode.GENERICINST: 
			{
				return new GenericInstSig(reflection, code, ref index); 
			}
			// function pointer
			case MetadataConstants.ElementCode.FNPTR: 
			{
				return new FnPtrSig(reflection, code, ref index); 
			}
			// single-dimensional array
			case MetadataConstants.ElementCode.SZARRAY: 
			{ 
				return new SzArraySig(reflection, code, ref index); 
			}
			// custom modifiers
			case MetadataConstants.ElementCode.CMOD_REQD: 
			case MetadataConstants.ElementCode.CMOD_OPT: 
			{ 
				return new CustomModifierSig(reflection, type, code, ref index); 
			}
			// pinned
			case MetadataConstants.ElementCode.PINNED: 
			{
				return new PinnedSignature(reflection); 
			}
			default: 
			{ 
				return null; 
			}
		}
	} 

	/// <summary> 
	/// Parse one generic parameter from the location and resolve it if possible
	/// </summary>
	private static TypeSig ResolveGenericVar(BlobEntry reflection, MetadataConstants.ElementCode type, byte[] code, ref uint index) 
	{
		GenericVarSig blob = new GenericVarSig(reflection, type, code, ref index); 
		MemberResolver scope = reflection.Scope(); 
		if (scope == null)
		{
			return blob; 
		}
		IndexedTypeKey row = null; 
		// type parameter
		if (blob.IsTypeVar())
		{
			row = scope.GetOverride(scope.Context()); 
			if (row == null && (reflection is MethodSignature || reflection is FieldSignature))
			{
				row = scope.Context(); 
			} 
		}
		// or method parameter 
		else if (blob.IsMethodVar())
		{
			if (scope.RootType() != null)
			{
				row = new IndexedTypeKey(scope.Context().Index(), scope.RootType());
			}
			else
			{
				return blob;
			}
		}
		// no owner found
		if (row == null)
		{
			return blob; 
		}
		object newObject = scope.GetArgument(row, blob.GetIndex()); 
		if (newObject == null)
		{
			return blob;
		}
		if (newObject is CodedToken) 
		{
			blob.SetResolvedName(SignatureFormatter.GetBaseTypeName(scope.GetTypeForContext(row), newObject as CodedToken)); 
			return blob;
		}
		TypeSig newType = newObject as TypeSig; 
		if (newType == null)
		{ 
			return blob; 
		} 
		return newType; 
	}

	/// <summary> 
	/// All value types
	/// </summary> 
	public static string GetElementTypeName(MetadataConstants.ElementCode type)
	{
		MetadataConstants.ElementCode t = type; 
		switch (t) 
		{ 
			case MetadataConstants.ElementCode.END: 
			{ 
				return string.Empty; 
			}
			// simple types
			case MetadataConstants.ElementCode.VOID: 
			{
				return "Void";
			}
			case MetadataConstants.ElementCode.BOOLEAN: 
			{
				return "Boolean";
			}
			case MetadataConstants.ElementCode.CHAR: 
			{
				return "Char";
			}
			case MetadataConstants.ElementCode.I1: 
			{
				return "SByte";
			}
			case MetadataConstants.ElementCode.U1: 
			{
				return "Byte";
			}
			case MetadataConstants.ElementCode.I2: 
			{
				return "Int16";
			}
			case MetadataConstants.ElementCode.U2: 
			{
				return "UInt16";
			}
			case MetadataConstants.ElementCode.I4: 
			{
				return "Int32";
			}
			case MetadataConstants.ElementCode.U4: 
			{
				return "UInt32";
			}
			case MetadataConstants.ElementCode.I8: 
			{
				return "Int64";
			}
			case MetadataConstants.ElementCode.U8: 
			{
				return "UInt64";
			}
			case MetadataConstants.ElementCode.R4: 
			{
				return "Single";
			}
			case MetadataConstants.ElementCode.R8: 
			{
				return "Double";
			}
			case MetadataConstants.ElementCode.STRING: 
			{ 
				return "String";
			}
			// advanced types
			case MetadataConstants.ElementCode.PTR: 
			case MetadataConstants.ElementCode.BYREF: 
			case MetadataConstants.ElementCode.VALUETYPE: 
			case MetadataConstants.ElementCode.CLASS: 
			case MetadataConstants.ElementCode.VAR: 
			case MetadataConstants.ElementCode.ARRAY: 
			{ 
				return "*"; 
			}
			case MetadataConstants.ElementCode.GENERICINST: 
			{
				return "<generic>";
			}
			case MetadataConstants.ElementCode.TYPEDBYREF: 
			{
				return string.Empty;
			}
			case MetadataConstants.ElementCode.I: 
			{
				return "IntPtr";
			}
			case MetadataConstants.ElementCode.U: 
			{
				return "UIntPtr";
			}
			case MetadataConstants.ElementCode.FNPTR: 
			{
				return string.Empty;
			}
			case MetadataConstants.ElementCode.OBJECT: 
			{ 
				return "Object";
			}
			case MetadataConstants.ElementCode.SZARRAY: 
			case MetadataConstants.ElementCode.MVAR: 
			case MetadataConstants.ElementCode.CMOD_REQD: 
			case MetadataConstants.ElementCode.CMOD_OPT: 
			case MetadataConstants.ElementCode.INTERNAL: 
			case MetadataConstants.ElementCode.MODIFIER: 
			case MetadataConstants.ElementCode.SENTINEL: 
			case MetadataConstants.ElementCode.PINNED: 
			case MetadataConstants.ElementCode.Code80: 
			case MetadataConstants.ElementCode.BOXED: 
			case MetadataConstants.ElementCode.RESERVED: 
			case MetadataConstants.ElementCode.Code83: 
			case MetadataConstants.ElementCode.PROPERTY: 
			case MetadataConstants.ElementCode.ENUM: 
			{ 
				return string.Empty;
			}
			default: 
			{ 
				return string.Empty;
			}
		}
	}
}
