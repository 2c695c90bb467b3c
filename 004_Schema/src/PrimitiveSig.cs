using System;

/// <summary> 
/// Simple type
/// </summary>
public class PrimitiveSig : TypeSig 
{
	/// <summary>Simple type constructor</summary> 
	/// <param name="reflection">The corresponding reflection data</param> 
	/// <param name="type">Type in metadata format</param>
	public PrimitiveSig(BlobEntry reflection, MetadataConstants.ElementCode type) : base(reflection, type)
	{
		if (!PrimitiveSig.IsPrimitive(this.GetElementType())) 
		{ 
			throw new ArgumentException(); 
		}
	}


	/// <summary>
	/// Length of this element in the constant pool
	/// </summary>
	public override uint GetByteLength()
	{
		return 1; 
	}

	/// <summary>
	/// Visit me
	/// </summary>
	public override void Accept(ISignatureVisitor v) 
	{
		if (v != null)
		{
			v.VisitPrimitive(this);
		}
	}
	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>text of this type</returns>
	public override string ToString() 
	{
		return TypeSig.GetElementTypeName(GetElementType()); 
	}


	/// <summary>
	/// Try parsing a type as a simple metadata entry
	/// </summary>
	/// <param name="type"> Type value from a code source</param>
	/// <returns>If this type is a simple type</returns>
	public static bool IsPrimitive(MetadataConstants.ElementCode type) 
	{
		return type == MetadataConstants.ElementCode.VOID ||
			type == MetadataConstants.ElementCode.BOOLEAN ||
			type == MetadataConstants.ElementCode.CHAR ||
			type == MetadataConstants.ElementCode.I1 ||
			type == MetadataConstants.ElementCode.U1 ||
			type == MetadataConstants.ElementCode.I2 ||
			type == MetadataConstants.ElementCode.U2 ||
			type == MetadataConstants.ElementCode.I4 ||
			type == MetadataConstants.ElementCode.U4 ||
			type == MetadataConstants.ElementCode.I8 ||
			type == MetadataConstants.ElementCode.U8 ||
			type == MetadataConstants.ElementCode.R4 ||
			type == MetadataConstants.ElementCode.R8 ||
			type == MetadataConstants.ElementCode.I ||
			type == MetadataConstants.ElementCode.U ||
			type == MetadataConstants.ElementCode.STRING ||
			type == MetadataConstants.ElementCode.OBJECT ||
			type == MetadataConstants.ElementCode.TYPEDBYREF; 
	}
}
