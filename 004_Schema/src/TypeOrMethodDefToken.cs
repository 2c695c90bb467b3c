using System;

///<summary> Represents the table index TypeOrMethodDef.</summary> 
public class TypeOrMethodDefToken : CodedToken 
{
	///<summary>Protected constructor</summary>
	protected TypeOrMethodDefToken() 
	{
	}
	
	///<summary>Constructor from a packed index</summary> 
	public TypeOrMethodDefToken(ushort codedIndex) : this((uint)codedIndex) 
	{
	}

	///<summary>Constructor from a packed index</summary> 
	public TypeOrMethodDefToken(uint codedIndex) 
	{
		switch (codedIndex & 0x1) 
		{
			case 0x0: 
				this.table = MetadataConstants.ElementType.TypeDef; 
				break; 
			case 0x1: 
				this.table = MetadataConstants.ElementType.MethodDef; 
				break; 
		}
		this.rid = (codedIndex >> 1); 
	}
	
	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0x0; 
		switch (table) 
		{
			case MetadataConstants.ElementType.TypeDef: 
				packed = 0x0; 
				break; 
			case MetadataConstants.ElementType.MethodDef: 
				packed = 0x1; 
				break; 
			default: 
				return 0x0; 
		}
		packed |= rid << 1; 
		return packed; 
	}

	/// <summary>
	/// Returns the tables of the index
	/// </summary>
	/// <returns>The tables of the index, by their packed number</returns>
	public static MetadataConstants.ElementType[] GetTypeOrMethodDefTables()
	{
		MetadataConstants.ElementType[] types = new MetadataConstants.ElementType[2]; 
		types[0x0] = MetadataConstants.ElementType.TypeDef; 
		types[0x1] = MetadataConstants.ElementType.MethodDef; 
		return types; 
	}
}
