using System;
using System.Collections; 

/// <summary> 
/// Method signature
/// </summary>
public class MethodSig : SigBase 
{
	private readonly CustomModifierSig[] customModifiers; 
	private readonly TypeSig returnType; 
	private readonly uint byteLength; 
	private readonly bool hasThis; 
	///<summary> 
	/// Method signature constructor
	/// </summary> 
	public MethodSig(BlobEntry reflection, byte[] code, ref uint index, bool hasThis) : base(reflection)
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
			TypeSig data = TypeSig.ReadSignature(reflection, code, ref index); 
			if (data == null) 
			{
				throw new NullReferenceException(); 
			}
			options.Add(data); 
		}
		this.customModifiers = options.ToArray(typeof(CustomModifierSig)) as CustomModifierSig[]; 
		this.returnType = TypeSig.ReadSignature(reflection, code, ref index); 
		if (this.returnType == null) 
		{
			throw new NullReferenceException(); 
		}
		this.byteLength = index - left; 
		this.hasThis = hasThis; 
	} 

	/// <summary> 
	/// Custom modifiers
	/// </summary>
	public CustomModifierSig[] GetCustomModifiers()
	{
		return this.customModifiers; 
	}

	/// <summary> 
	/// Return type
	/// </summary>
	public TypeSig GetReturnType()
	{
		return this.returnType; 
	} 

	/// <summary> 
	/// If the method has an instance pointer
	/// </summary>
	public bool GetHasThis()
	{
		return this.hasThis; 
	}

	/// <summary>
	/// Length of this element in the constant pool
	/// </summary>
	public override uint GetByteLength()
	{
		return this.byteLength; 
	}

	/// <summary>
	/// Visit me
	/// </summary>
	public override void Accept(ISignatureVisitor v) 
	{
		if (v != null)
		{ 
			v.VisitMethodSig(this);
		}
	}

	///<summary> 
	/// Test if it is a same signature
	/// </summary> 
	public override bool Equals(object other)
	{ 
		if (other == null || this.GetType() != other.GetType())
		{
			return false; 
		}
		MethodSig value = other as MethodSig; 
		if (this.hasThis != value.GetHasThis())
		{ 
			return false; 
		}
		CustomModifierSig[] target = value.GetCustomModifiers(); 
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
		return this.returnType.Equals(value.GetReturnType()); 
	}
	/// <summary> 
	/// Compute code
	/// </summary>
	public override int GetHashCode()
	{ 
		return ((this.returnType.GetHashCode() * 1000) + 
			(this.hasThis ? 1 : 0)); 
	}
	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString() 
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder(); 
		foreach (CustomModifierSig modifier in this.customModifiers) 
		{
			builder.Append(modifier.ToString() + " "); 
		}
		builder.Append(this.returnType.ToString()); 
		return builder.ToString();  
	}
}
