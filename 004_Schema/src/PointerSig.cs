using System;
using System.Collections;

/// <summary> 
/// Pointer type
/// </summary>
public class PointerSig : TypeSig
{ 
	private readonly CustomModifierSig[] customModifiers; 
	private readonly TypeSig pointedType; 
	private readonly uint length; 
	/// <summary>
	/// Pointer type constructor
	/// </summary>
	public PointerSig(BlobEntry reflection, byte[] code, ref uint index) : base(reflection, MetadataConstants.ElementCode.PTR)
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
		ArrayList options = new ArrayList(); 
		while (code[index] == (byte)MetadataConstants.ElementCode.CMOD_OPT || code[index] == (byte)MetadataConstants.ElementCode.CMOD_REQD) 
		{
			TypeSig data = TypeSig.ReadSignature(this.context, code, ref index); 
			if (data == null) 
			{
				throw new NullReferenceException(); 
			}
			options.Add(data); 
		}
		this.customModifiers = options.ToArray(typeof(CustomModifierSig)) as CustomModifierSig[]; 
		this.pointedType = TypeSig.ReadSignature(this.context, code, ref index); 
		if (this.pointedType == null) 
		{
			throw new NullReferenceException(); 
		}
		this.length = index - left; 
	}
	/// <summary> 
	/// Custom modifiers of the pointer
	/// </summary>
	public CustomModifierSig[] GetCustomModifiers()
	{
		return this.customModifiers; 
	}

	/// <summary> 
	/// Type pointed to
	/// </summary>
	public TypeSig GetPointedType()
	{
		return this.pointedType; 
	}
	/// <summary>
	/// Length of this element in the constant pool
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
			v.VisitPointer(this);
		}
	}
	/// <summary>
	///  Equals test
	/// </summary> 
	/// <param name="other">other type to test</param> 
	/// <returns>If it is equal to the specific other type</returns>
	public override bool Equals(object other) 
	{
		if (!base.Equals(other))
		{
			return false; 
		}
		PointerSig array = other as PointerSig; 
		CustomModifierSig[] target = array.GetCustomModifiers(); 
		if (this.customModifiers.Length != target.Length)
		{
			return false; 
		}
		for (int i = 0; i < this.customModifiers.Length; i++)
		{
			if (!this.customModifiers[i].Equals(target[i]))
			{
				return false; 
			} 
		}
		return this.pointedType.Equals(array.GetPointedType()); 
	}
	/// <summary>
	/// Gets code of a type
	/// </summary>
	/// <returns>code value of a type</returns>
	public override int GetHashCode()
	{
		return this.pointedType.GetHashCode() * 100; 
	}

	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString() 
	{
		return this.pointedType.ToString() + "*"; 
	}
}
