using System;

/// <summary>
/// Custom modifier type, either required or optional
/// </summary> 
public class CustomModifierSig : TypeSig 
{
	private readonly CodedToken modifierType; 
	private readonly uint length; 
	/// <summary>Modifier constructor</summary> 
	public CustomModifierSig(BlobEntry reflection, MetadataConstants.ElementCode type, byte[] code, ref uint index) : base(reflection, type)
	{
		if (type != MetadataConstants.ElementCode.CMOD_OPT && type != MetadataConstants.ElementCode.CMOD_REQD) 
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
		this.modifierType = new TypeDefOrRefToken(value); 
		this.length = MetadataHeap.LengthPrefixSize(value); 
		index += this.length; 
	}
	/// <summary> 
	/// Modifier type
	/// </summary>
	public CodedToken GetModifierType()
	{
		return this.modifierType; 
	}
	/// <summary>
	/// Length in the constant pool
	/// </summary>
	public override uint GetByteLength()
	{
		return 1 + this.length; 
	}

	/// <summary> 
	/// Visit me
	/// </summary>
	public override void Accept(ISignatureVisitor v) 
	{
		if (v != null)
		{
			v.VisitCustomModifier(this);
		}
	} 

	/// <summary>
	/// Equal test
	/// </summary> 
	/// <param name="other">other object</param> 
	/// <returns>If it is the same modifier</returns>
	public override bool Equals(object other) 
	{
		if (!base.Equals(other))
		{
			return false; 
		}
		CustomModifierSig modifier = other as CustomModifierSig; 
		string left = this.context.Context().GetTypeName(this.modifierType); 
		string right = modifier.GetContext().Context().GetTypeName(modifier.GetModifierType()); 
		return string.Compare(left, right) == 0; 
	}
	/// <summary>
	/// Gets code of a type
	/// </summary>
	/// <returns>code value of a type</returns>
	public override int GetHashCode()
	{
		return this.context.Context().GetTypeName(this.modifierType).GetHashCode();
	}

	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString() 
	{
		if (this.context != null && this.context.Scope() != null) 
		{
			return this.context.Context().GetTypeName(this.modifierType); 
		} 
		return this.modifierType.ToString();
	}
}
