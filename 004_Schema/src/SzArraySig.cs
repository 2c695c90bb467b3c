using System;
using System.Collections;

/// <summary> 
/// Single-dimensional array type
/// </summary>
public class SzArraySig : TypeSig 
{ 
	private readonly CustomModifierSig[] customModifiers; 
	private readonly TypeSig elementSig; 
	private readonly uint length; 
	/// <summary>
	/// Single-dimensional array type constructor
	/// </summary>
	public SzArraySig(BlobEntry reflection, byte[] code, ref uint index) : base(reflection, MetadataConstants.ElementCode.SZARRAY)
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
		this.elementSig = TypeSig.ReadSignature(this.context, code, ref index); 
		if (this.elementSig == null) 
		{
			throw new NullReferenceException(); 
		}
		this.length = index - left; 
	} 
	
	/// <summary> 
	/// Array custom modifiers
	/// </summary>
	public CustomModifierSig[] GetCustomModifiers()
	{
		return this.customModifiers; 
	}

	/// <summary> 
	/// Element type of this array type
	/// </summary>
	public SigBase GetElementSig()
	{
		return this.elementSig; 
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
			v.VisitSzArray(this);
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
		SzArraySig array = other as SzArraySig; 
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
		System.Text.StringBuilder builder = new 
			System.Text.StringBuilder(); 
		foreach (CustomModifierSig modifier in this.customModifiers) 
		{
			builder.Append(modifier.ToString() + " "); 
		}
		builder.Append(this.elementSig.ToString() + "[]"); 
		return builder.ToString();  
	}
}
