using System;
using System.Text;

/// <summary>
/// Generic instance
/// </summary>
public class GenericInstSig : TypeSig 
{
	private readonly TypeDefOrRefSig genericType; 
	private readonly TypeSig[] arguments; 
	private readonly uint length; 
	/// <summary>
	/// Generic instance constructor
	/// </summary>
	public GenericInstSig(BlobEntry reflection, byte[] code, ref uint index) : 
		base(reflection, MetadataConstants.ElementCode.GENERICINST)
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
		this.genericType = TypeSig.ReadSignature(this.context, code, ref index) as TypeDefOrRefSig; 
		if (this.genericType == null)
		{
			throw new NullReferenceException(); 
		}
		uint length = MetadataHeap.ReadCompressedUInt(code, index);
		index += MetadataHeap.LengthPrefixSize(length); 
		if (length > code.Length - index)
		{
			throw new ArgumentOutOfRangeException(length.ToString()); 
		}
		this.arguments = new TypeSig[length]; 
		for (int i = 0; i < length; i++)
		{
			TypeSig argument = TypeSig.ReadSignature(this.context, code, ref index);
			if (argument == null)
			{
				throw new NullReferenceException(); 
			}
			this.arguments[i] = argument; 
		}
		this.length = index - left; 
	}

	/// <summary> 
	/// Generic type being instantiated
	/// </summary>
	public TypeDefOrRefSig GetGenericType()
	{
		return this.genericType; 
	}

	/// <summary>
	/// Generic type arguments
	/// </summary>
	public TypeSig[] GetTypeArguments()
	{
		return this.arguments; 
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
			v.VisitGenericInst(this);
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
		GenericInstSig type = other as GenericInstSig; 
		if (this.arguments.Length != type.GetTypeArguments().Length) 
		{
			return false; 
		}
		if (!this.GetGenericType().Equals(type.GetGenericType()))
		{
			return false; 
		}
		SigBase[] array = type.GetTypeArguments(); 
		for (int i = 0; i < this.arguments.Length; i++)
		{
			if (!this.arguments[i].Equals(array[i]))
			{
				return false; 
			}
		}
		return true; 
	}
	/// <summary>
	/// Gets code value of a class name
	/// </summary>
	/// <returns>Code value of a class name</returns>
	public override int GetHashCode()
	{
		return this.genericType.GetHashCode(); 
	}

	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString()
	{
		StringBuilder build = new StringBuilder(); 
		build.Append(this.genericType.ToString()); 
		if (this.context == null || this.context.Scope() == null || 
			this.context.Scope().Mode() == MemberResolver.ResolutionMode.Direct)
		{
			build.Append("<"); 
			for (int i = 0; i < this.arguments.Length; i++)
			{
				if (i > 0)
				{
					build.Append(", "); 
				}
				build.Append(this.arguments[i].ToString()); 
			}
			build.Append(">"); 
		}
		return build.ToString(); 
	}
}
