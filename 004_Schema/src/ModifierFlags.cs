using System;

///<summary> Calling convention from Single byte</summary> 
public class ModifierFlags : CodedToken 
{
	///<summary>Protected CallingConvention constructor</summary>
	protected ModifierFlags() 
	{
	}
	
	///<summary>CallingConvention constructor</summary> 
	public ModifierFlags(ushort flags) : this((uint)flags) 
	{
	}

	///<summary>CallingConvention constructor</summary> 
	public ModifierFlags(uint flags) 
	{
		switch (flags & 0x1) 
		{
			case 0x0: 
				this.table = MetadataConstants.ElementType.FASTCALL; 
				break; 
			case 0x1: 
				this.table = MetadataConstants.ElementType.THISCALL; 
				break; 
		}
		this.rid = (flags >> 1); 
	}
	
	/// <summary>
	/// Gets unique code for this calling convention
	/// </summary>
	/// <returns>Unique code for this calling convention</returns>
	public override uint Encode()
	{
		uint flags = 0x0; 
		switch (table) 
		{
			case MetadataConstants.ElementType.FASTCALL: 
				flags = 0x0; 
				break; 
			case MetadataConstants.ElementType.THISCALL: 
				flags = 0x1; 
				break; 
			default: 
				return 0x0; 
		}
		flags |= rid << 1; 
		return flags; 
	}

	/// <summary>
	/// Returns all supported CallingConvention types
	/// </summary>
	/// <returns>Array of supported CallingConvention types</returns>
	public static MetadataConstants.ElementType[] GetAllowedFlags()
	{
		MetadataConstants.ElementType[] types = new MetadataConstants.ElementType[2]; 
		types[0x0] = MetadataConstants.ElementType.FASTCALL; 
		types[0x1] = MetadataConstants.ElementType.THISCALL; 
		return types; 
	}
}
