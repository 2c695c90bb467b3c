using System;

/// <summary> 
/// Class or value type
/// </summary>
/// <remarks>It points to another type in MetaData</remarks> 
public class TypeDefOrRefSig : TypeSig 
{
	private readonly CodedToken token; 
	private readonly uint length; 
	/// <summary> 
	/// Class or value type constructor
	/// </summary> 
	/// <param name="type">Element type</param> 
	/// <param name="index">Index of the type token</param>
	public TypeDefOrRefSig(BlobEntry reflection, MetadataConstants.ElementCode type, byte[] code, ref uint index) : 
		base(reflection, type)
	{
		if (!TypeDefOrRefSig.IsClassType(type) && !TypeDefOrRefSig.IsValueType(type))
		{
			throw new ArgumentException(type.ToString()); 
		}
		if (code == null) 
		{
			throw new ArgumentNullException(); 
		}
		if (index < 0 || index >= code.Length) 
		{
			throw new ArgumentOutOfRangeException(index.ToString()); 
		}
		uint value = MetadataHeap.ReadCompressedUInt(code, index); 
		this.token = new TypeDefOrRefToken(value); 
		this.length = MetadataHeap.LengthPrefixSize(value); 
		index += this.length; 
	}
	/// <summary>
	/// Length of this element in the constant pool
	/// </summary>
	public override uint GetByteLength()
	{
		return 1 + this.length; 
	}

	/// <summary> 
	/// Type token
	/// </summary>
	public CodedToken GetTypeDefOrRef() { return this.token; }

	/// <summary>
	/// Test if it is a class type
	/// </summary>
	/// <returns>If it is a class type</returns>
	public static bool IsClassType(MetadataConstants.ElementCode type)
	{
		return type == MetadataConstants.ElementCode.CLASS; 
	}
	/// <summary>
	/// Test if it is a value type
	/// </summary>
	/// <returns>If it is a value type</returns>
	public static bool IsValueType(MetadataConstants.ElementCode type)
	{
		return type == MetadataConstants.ElementCode.VALUETYPE; 
	}

	/// <summary>
	/// Visit me
	/// </summary>
	public override void Accept(ISignatureVisitor v) 
	{
		if (v != null)
		{
			v.VisitTypeDefOrRef(this);
		}
	}
	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString() 
	{
		if (this.context != null && this.context.Scope() != null) 
		{
			string name = this.context.Context().GetTypeName(this.token);
			if (this.context.Scope().Mode() == MemberResolver.ResolutionMode.Direct) 
			{
				int index = name.IndexOf("`");
				if (index != -1) 
				{
					name = name.Remove(index, name.Length - index);
				}
			}
			return name;
		} 
		return this.token.ToString();
	}
	///<summary>Test equality</summary>
	///<returns>If this object equals to other given object</returns>
	public override bool Equals(object other)
	{
		if (!base.Equals(other))
		{ 
			return false; 
		}
		TypeDefOrRefSig method = other as TypeDefOrRefSig; 
		string left = this.context.Context().GetTypeName(this.token); 
		string right = method.GetContext().Context().GetTypeName(method.GetTypeDefOrRef()); 
		return string.Compare(left, right) == 0; 
	}
	///<summary>Hash code</summary>
	///<returns>Code of this type</returns>
	public override int GetHashCode()
	{
		return this.context.Context().GetTypeName(this.token).GetHashCode(); 
	}
}
