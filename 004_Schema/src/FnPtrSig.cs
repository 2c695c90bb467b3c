using System;

///<summary> 
/// Method pointer type
/// </summary> 
/// <remarks> It points to a method signature
/// instead of a type in MetaData 
/// </remarks>
public class FnPtrSig : TypeSig 
{
	private readonly MethodSignature methodSig; 
	private readonly uint length; 
	///<summary> 
	/// Method pointer constructor
	/// </summary> 
	public FnPtrSig(BlobEntry reflection, byte[] code, ref uint index) : base(reflection, MetadataConstants.ElementCode.FNPTR) 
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
		this.methodSig = new MethodSignature(this.context.Context(), this.context.Scope(), code, index); 
		if (this.methodSig == null) 
		{
			throw new NullReferenceException(); 
		}
		index += this.methodSig.Length;
		this.length = index - left; 
	} 

	///<summary> 
	/// Length of this element in the constant pool
	/// </summary>
	public override uint GetByteLength()
	{
		return 1 + this.length; 
	} 

	///<summary> 
	/// Method signature pointed to
	/// </summary>
	public MethodSignature GetMethodSig()
	{
		return this.methodSig; 
	}

	/// <summary>
	/// Visit me
	/// </summary>
	public override void Accept(ISignatureVisitor v) 
	{
		if (v != null)
		{
			v.VisitFnPtr(this);
		}
	} 
	///<summary>Test equality</summary>
	///<returns>If this object equals to other given object</returns>
	public override bool Equals(object other)
	{
		if (!base.Equals(other))
		{
			return false; 
		}
		FnPtrSig method = other as FnPtrSig; 
		return this.methodSig.Equals(method.GetMethodSig());
	}
	///<summary>Hash code</summary>
	///<returns>code of this method signature</returns>
	public override int GetHashCode() 
	{
		return (int)this.length * 1000 + this.methodSig.GetHashCode(); 
	}

	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString() 
	{
		return this.methodSig.ToString(); 
	}
}
