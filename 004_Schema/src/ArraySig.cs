using System;
using System.Text; 

/// <summary> 
/// Array type
/// </summary>
public class ArraySig : TypeSig
{
	private readonly TypeSig element; 
	private readonly ArraySig.ArrayShape shape; 
	private readonly uint length; 
	/// <summary>Array type constructor</summary> 
	public ArraySig(BlobEntry reflection, byte[] code, ref uint index) : base(reflection, MetadataConstants.ElementCode.ARRAY)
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
		this.element = TypeSig.ReadSignature(this.context, code, ref index); 
		if (this.element == null) 
		{
			throw new NullReferenceException(); 
		}
		this.shape = new ArraySig.ArrayShape(code, ref index);
		this.length = index - left; 
	}

	/// <summary> 
	/// Element type
	/// </summary> 
	public SigBase GetElement()
	{
		return this.element; 
	}

	/// <summary>
	/// Shape of this array 
	/// </summary>
	internal ArraySig.ArrayShape GetArrayShape()
	{
		return this.shape; 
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
			v.VisitArray(this);
		}
	}

	/// <summary>
	/// Return text of this type
	/// </summary> 
	/// <returns>Text of this type</returns> 
	public override string ToString() 
	{
		return this.element.ToString() + this.shape.ToString(); 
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
		ArraySig type = other as ArraySig; 
		if (!this.GetElement().Equals(type.GetElement()))
		{
			return false; 
		}
		return this.shape.Equals(type.GetArrayShape()); 
	}

	/// <summary>
	/// Gets code of a type
	/// </summary>
	/// <returns>code of a type</returns>
	public override int GetHashCode() 
	{
		return this.shape.GetHashCode() + this.element.GetHashCode();
	}
	/// <summary>
	/// Shape of an array
	/// </summary>
	/// <remarks> Contains the rank as well as the sizes
	/// and lower bounds of the dimensions.</remarks>
	public class ArrayShape : IVisitable
	{ 
		private readonly uint rank; 
		private readonly uint[] sizes; 
		private readonly uint[] lowerBounds; 
		private readonly uint byteLength;
		/// <summary>Array shape constructor</summary> 
		internal ArrayShape(byte[] code, ref uint index)
		{
			uint left = index; 
			this.rank = MetadataHeap.ReadCompressedUInt(code, index); 
			index += MetadataHeap.LengthPrefixSize(this.rank); 
			if (this.rank == 0)
			{
				throw new IndexOutOfRangeException(); 
			}
			this.sizes = this.ReadIndexes(code, ref index); 
			this.lowerBounds = this.ReadIndexes(code, ref index); 
			this.byteLength = index - left;
		}

		/// <summary> 
		/// Parse index array at the region 
		/// </summary>
		private uint[] ReadIndexes(byte[] code, ref uint index) 
		{
			uint count = MetadataHeap.ReadCompressedUInt(code, index); 
			index += MetadataHeap.LengthPrefixSize(count); 
			if (count > code.Length - index)
			{
				throw new IndexOutOfRangeException(); 
			}
			uint[] size = new uint[count];
			for (int i = 0; i < count; i++)
			{
				uint value = MetadataHeap.ReadCompressedUInt(code, index); 
				index += MetadataHeap.LengthPrefixSize(value); 
				size[i] = value; 
			}
			return size; 
		}

		/// <summary>
		/// Number of dimensions
		/// </summary>
		public uint GetRank()
		{
			return this.rank; 
		}

		/// <summary>
		/// Sizes of the dimensions
		/// </summary>
		public uint[] GetSizes()
		{
			return this.sizes; 
		}

		/// <summary>
		/// Lower bounds of the dimensions
		/// </summary>
		public uint[] GetLowerBounds()
		{
			return this.lowerBounds; 
		}

		/// <summary>
		/// Length of this shape in the constant pool
		/// </summary>
		public uint GetByteLength()
		{
			return this.byteLength; 
		}

		/// <summary>
		/// Visit me 
		/// </summary>
		public void Accept(ISignatureVisitor v) 
		{
			if (v != null)
			{ 
				v.VisitArrayShape(this); 
			}
		}

		/// <summary>
		/// text representation of this shape
		/// </summary>
		/// <returns>text representation of this shape</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder(); 
			builder.Append("["); 
			for (int i = 1; i < this.rank; i++)
			{
				builder.Append(","); 
			}
			builder.Append("]"); 
			return builder.ToString(); 
		}

		/// <summary>
		/// Test equality
		/// </summary>
		/// <returns>If this object is equals to the specific object</returns>
		public override bool Equals(object other)
		{
			if (other == null || this.GetType() != other.GetType())
			{
				return false; 
			}
			ArraySig.ArrayShape gen = other as ArraySig.ArrayShape; 
			if (this.rank != gen.GetRank() || this.sizes.Length != gen.GetSizes().Length ||
				this.lowerBounds.Length != gen.GetLowerBounds().Length)
			{
				return false; 
			}
			for (int i = 0; i < this.sizes.Length; i++) 
			{
				if (this.sizes[i] != gen.GetSizes()[i])
				{
					return false; 
				}
			}
			for (int i = 0; i < this.lowerBounds.Length; i++)
			{
				if (this.lowerBounds[i] != gen.GetLowerBounds()[i])
				{
					return false; 
				}
			} 
			return true; 
		}

		/// <summary>
		/// Hash code
		/// </summary>
		/// <returns>Code of this shape</returns>
		public override int GetHashCode()
		{
			return (int)this.rank * 1000 + this.sizes.Length + (int)this.byteLength; 
		}
	}
}
