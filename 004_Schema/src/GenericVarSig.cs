using System;

/// <summary> 
/// Generic metadata type
/// </summary>
/// <remarks> 
/// Generic parameter of a type or a method, given by its index.
/// </remarks>
public class GenericVarSig : TypeSig 
{
	private readonly uint index; 
	private readonly uint length; 
	private string resolvedName; 
	
	/// <summary>
	/// Generic type constructor
	/// </summary>
	public GenericVarSig(BlobEntry reflection, MetadataConstants.ElementCode type, byte[] code, ref uint index) : 
		base(reflection, type)
	{
		switch (type)
		{
			case MetadataConstants.ElementCode.VAR: 
			case MetadataConstants.ElementCode.MVAR: 
			{
				break;
			}
			default: 
			{
				throw new ArgumentException(); 
			}
		}
		if (code == null)
		{
			throw new ArgumentNullException(); 
		}
		if (index < 0 || index >= code.Length) 
		{
			throw new ArgumentOutOfRangeException(index.ToString()); 
		}
		this.index = MetadataHeap.ReadCompressedUInt(code, index); 
		this.length = MetadataHeap.LengthPrefixSize(this.index); 
		index += this.length; 
		this.resolvedName = string.Empty; 
	} 

	/// <summary> 
	/// Test if this instance is a class variable
	/// </summary>
	/// <returns>If this instance is a class variable</returns>
	public bool IsTypeVar()
	{
		return GetElementType() == MetadataConstants.ElementCode.VAR;
	} 

	/// <summary>
	/// Test if this instance is a method variable
	/// </summary>
	/// <returns>If this instance is a method variable</returns>
	public bool IsMethodVar()
	{
		return GetElementType() == MetadataConstants.ElementCode.MVAR;
	} 

	/// <summary>
	/// Index value 
	/// </summary>
	public uint GetIndex()
	{
		return this.index; 
	}
	/// <summary>
	/// Length of this element in the constant pool
	/// </summary>
	public override uint GetByteLength()
	{
		return 1 + this.length; 
	}
	/// <summary>
	/// Resolved text of this generic parameter
	/// </summary>
	public string GetResolvedName()
	{
		return this.resolvedName; 
	}

	/// <summary>
	/// Sets the resolved text of this generic parameter
	/// </summary>
	public void SetResolvedName(string value)
	{
		this.resolvedName = value; 
	}

	/// <summary>
	/// Visit me
	/// </summary>
	public override void Accept(ISignatureVisitor v) 
	{
		if (v != null)
		{
			v.VisitGenericVar(this);
		}
	}

	/// <summary> 
	/// Equals test
	/// </summary> 
	/// <param name="other">Other type to test</param> 
	/// <returns>If it is equal to the specific other type</returns>
	public override bool Equals(object other) 
	{ 
		if (!base.Equals(other))
		{
			return false; 
		}
		GenericVarSig generic = other as GenericVarSig; 
		return generic != null && this.index == generic.GetIndex(); 
	}
	/// <summary>
	/// Gets code of a type
	/// </summary>
	/// <returns>code of a type</returns>
	public override int GetHashCode()
	{
		return (int)this.index * 100 + (int)this.length; 
	}

	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>text of this type</returns>
	public override string ToString() 
	{
		return "$T"; 
	}
}
