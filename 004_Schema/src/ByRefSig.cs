using System;

/// <summary>
/// By-reference type
/// </summary>
public class ByRefSig : TypeSig
{
	private readonly TypeSig elementSig; 
	private readonly uint length;

	/// <summary>By-reference type constructor </summary> 
	public ByRefSig(BlobEntry reflection, byte[] code, ref uint index) : 
		base(reflection, MetadataConstants.ElementCode.BYREF)
	{ 
		if (code == null)
		{ 
			throw new ArgumentNullException(); 
		}
		if (index < 0 || index >= code.Length) 
		{
			throw new ArgumentOutOfRangeException(index.ToString()); 
		}
		uint left = index; 
		this.elementSig = TypeSig.ReadSignature(this.context, code, ref index); 
		if (this.elementSig == null) 
		{
			throw new NullReferenceException(); 
		}
		this.length = index - left; 
	}
	
	/// <summary>
	/// Type that is referenced
	/// </summary>
	public TypeSig GetElementSig()
	{
		return this.elementSig; 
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
			v.VisitByRef(this);
		}
	} 

	/// <summary>
	/// equal test
	/// </summary> 
	/// <param name="other">other type</param> 
	/// <returns>If it is equal to the specific other type</returns>
	public override bool Equals(object other) 
	{
		if (!base.Equals(other))
		{
			return false; 
		}
		ByRefSig array = other as ByRefSig; 
		return this.elementSig.Equals(array.GetElementSig()); 
	}
	/// <summary>
	/// Gets code of a type
	/// </summary>
	/// <returns>code value of a type</returns>
	public override int GetHashCode() 
	{ 
		return this.elementSig.GetHashCode() * 1000; 
	}
	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString() 
	{
		return this.elementSig.ToString() + "&"; 
	}
}
