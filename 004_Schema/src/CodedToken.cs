/// <summary>
/// A base class of the tables index that's not packed into a 4 byte structure.
/// </summary>
public class CodedToken : System.IComparable
{
	protected uint rid;


	protected CodedToken() : this(MetadataConstants.ElementType.NotUsed, 0) { }
	
	protected MetadataConstants.ElementType table = MetadataConstants.ElementType.NotUsed;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="table">The table of the index.</param>
	/// <param name="Row">The row in the table.</param>
	public CodedToken(MetadataConstants.ElementType table, uint Row) {
		this.table = table;
		this.rid = Row;
	}

	/// <returns>The table of the index.</returns>
	public MetadataConstants.ElementType GetTable() { return table;}

	/// <returns>The row of the index.</returns>
	public uint GetRid() {
		return rid;
	}

	/// <returns>The inner value.</returns>
	public virtual uint Encode() { return rid; }


	public int CompareTo(object obj)
	{
		CodedToken other = obj as CodedToken;
		if (other == null) throw new System.ArgumentException("obj");
		int result =  this.table - other.GetTable();
		if (result != 0)
		{
			return result;
		}
		result = (int)(this.rid - other.GetRid());
		return result;
	}

	/// <returns>Returns if the table index is not empty (null).</returns>
	public bool HasRid()
	{
		return rid != 0;
	}


	/// <summary>
	/// Converts the table index to string.
	/// </summary>
	/// <returns>The table name followed by the row in brackets.</returns>
	public override string ToString()
	{
		return table.ToString() + '[' + rid.ToString() + ']';
	}

	/// <returns>true if <see cref="System.Object.Equals(object)"/> is valid
	/// compairason method, false otherwise.</returns>
	public override bool Equals(object obj)
	{
		if (obj == null || GetType() != obj.GetType())
		{
			return false;
		}
		return CompareTo(obj) == 0;
	}

	/// <returns>A hash code depending on the held information.</returns>
	public override int GetHashCode()
	{
		return ((int)table) * 100000 + (int)rid;
	}
}

/// <summary>
/// Represents the table index TypeDefOrRef.
/// </summary>
public class TypeDefOrRefToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected TypeDefOrRefToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public TypeDefOrRefToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public TypeDefOrRefToken(uint codedIndex)
	{
		switch (codedIndex & 0x3)
		{
			case 0x0: this.table = MetadataConstants.ElementType.TypeDef; break;
			case 0x1: this.table = MetadataConstants.ElementType.TypeRef; break;
			case 0x2: this.table = MetadataConstants.ElementType.TypeSpec; break;
		}
		rid = (codedIndex >> 2);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.TypeDef: packed = 0; break;
			case MetadataConstants.ElementType.TypeRef: packed = 1; break;
			case MetadataConstants.ElementType.TypeSpec: packed = 2; break;
			default: return 0;
		}
		packed |= (this.rid << 2);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetTypeDefOrRefTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.TypeDef, MetadataConstants.ElementType.TypeRef, MetadataConstants.ElementType.TypeSpec};
	}
}

/// <summary>
/// Represents the table index HasConstant.
/// </summary>
public class HasConstantToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected HasConstantToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasConstantToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasConstantToken(uint codedIndex)
	{
		switch (codedIndex & 0x3)
		{
			case 0x0: this.table = MetadataConstants.ElementType.Field; break;
			case 0x1: this.table = MetadataConstants.ElementType.U4; break;
			case 0x2: this.table = MetadataConstants.ElementType.Property; break;
		}
		rid = (codedIndex >> 2);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.Field: packed = 0; break;
			case MetadataConstants.ElementType.U4: packed = 1; break;
			case MetadataConstants.ElementType.Property: packed = 2; break;
			default: return 0;
		}
		packed |= (this.rid << 2);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetHasConstantTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.Field, MetadataConstants.ElementType.U4, MetadataConstants.ElementType.Property};
	}
}
    
/// <summary>
/// Represents the table index HasCustomAttribute.
/// </summary>
public class HasCustomAttributeToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected HasCustomAttributeToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasCustomAttributeToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasCustomAttributeToken(uint codedIndex)
	{
		switch (codedIndex & 0x1F)
		{
			case 0x0: this.table = MetadataConstants.ElementType.MethodDef; break;
			case 0x1: this.table = MetadataConstants.ElementType.Field; break;
			case 0x2: this.table = MetadataConstants.ElementType.TypeRef; break;
			case 0x3: this.table = MetadataConstants.ElementType.TypeDef; break;
			case 0x4: this.table = MetadataConstants.ElementType.U4; break;
			case 0x5: this.table = MetadataConstants.ElementType.InterfaceImpl; break;
			case 0x6: this.table = MetadataConstants.ElementType.MemberRef; break;
			case 0x7: this.table = MetadataConstants.ElementType.Void; break;
			case 0x8: this.table = MetadataConstants.ElementType.DeclSecurity; break;
			case 0x9: this.table = MetadataConstants.ElementType.Property; break;
			case 0xA: this.table = MetadataConstants.ElementType.Event; break;
			case 0xB: this.table = MetadataConstants.ElementType.StandAloneSig; break;
			case 0xC: this.table = MetadataConstants.ElementType.SzArray; break;
			case 0xD: this.table = MetadataConstants.ElementType.TypeSpec; break;
			case 0xE: this.table = MetadataConstants.ElementType.Assembly; break;
			case 0xF: this.table = MetadataConstants.ElementType.AssemblyRef; break;
			case 0x10: this.table = MetadataConstants.ElementType.File; break;
			case 0x11: this.table = MetadataConstants.ElementType.ExportedType; break;
			case 0x12: this.table = MetadataConstants.ElementType.ManifestResource; break;
			case 0x13: this.table = MetadataConstants.ElementType.GenericParam; break;
			case 0x14: this.table = MetadataConstants.ElementType.GenericParamConstraint; break;
			case 0x15: this.table = MetadataConstants.ElementType.MethodSpec; break;
		}
		rid = (codedIndex >> 5);
	}
	
	/// <summary>
	/// Constructor with an unpacked table index.
	/// </summary>
	/// <param name="token">The index to convert to an unpacked index.</param>
	public HasCustomAttributeToken(CodedToken token)
	{
		this.table = token.GetTable();
		this.rid = token.GetRid();
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed;
		switch (this.table)
		{
			case MetadataConstants.ElementType.MethodDef: packed = 0; break;
			case MetadataConstants.ElementType.Field: packed = 1; break;
			case MetadataConstants.ElementType.TypeRef: packed = 2; break;
			case MetadataConstants.ElementType.TypeDef: packed = 3; break;
			case MetadataConstants.ElementType.U4: packed = 4; break;
			case MetadataConstants.ElementType.InterfaceImpl: packed = 5; break;
			case MetadataConstants.ElementType.MemberRef: packed = 6; break;
			case MetadataConstants.ElementType.Void: packed = 7; break;
			case MetadataConstants.ElementType.DeclSecurity: packed = 8; break;
			case MetadataConstants.ElementType.Property: packed = 9; break;
			case MetadataConstants.ElementType.Event: packed = 10; break;
			case MetadataConstants.ElementType.StandAloneSig: packed = 11; break;
			case MetadataConstants.ElementType.SzArray: packed = 12; break;
			case MetadataConstants.ElementType.TypeSpec: packed = 13; break;
			case MetadataConstants.ElementType.Assembly: packed = 14; break;
			case MetadataConstants.ElementType.AssemblyRef: packed = 15; break;
			case MetadataConstants.ElementType.File: packed = 16; break;
			case MetadataConstants.ElementType.ExportedType: packed = 17; break;
			case MetadataConstants.ElementType.ManifestResource: packed = 18; break;
			case MetadataConstants.ElementType.GenericParam: packed = 19; break;
			case MetadataConstants.ElementType.GenericParamConstraint: packed = 20; break;
			case MetadataConstants.ElementType.MethodSpec: packed = 21; break;
			default: return 0;
		}
		packed |= (this.rid << 5);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetHasCustomAttributeTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.MethodDef, MetadataConstants.ElementType.Field, MetadataConstants.ElementType.TypeRef, MetadataConstants.ElementType.TypeDef, MetadataConstants.ElementType.U4, MetadataConstants.ElementType.InterfaceImpl, MetadataConstants.ElementType.MemberRef, MetadataConstants.ElementType.Void, MetadataConstants.ElementType.DeclSecurity, MetadataConstants.ElementType.Property, MetadataConstants.ElementType.Event, MetadataConstants.ElementType.StandAloneSig, MetadataConstants.ElementType.SzArray, MetadataConstants.ElementType.TypeSpec, MetadataConstants.ElementType.Assembly, MetadataConstants.ElementType.AssemblyRef, MetadataConstants.ElementType.File, MetadataConstants.ElementType.ExportedType, MetadataConstants.ElementType.ManifestResource, MetadataConstants.ElementType.GenericParam, MetadataConstants.ElementType.GenericParamConstraint, MetadataConstants.ElementType.MethodSpec};
	}
}

/// <summary>
/// Represents the table index HasFieldMarshal.
/// </summary>
public class HasFieldMarshalToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected HasFieldMarshalToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasFieldMarshalToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasFieldMarshalToken(uint codedIndex)
	{
		switch (codedIndex & 0x1)
		{
			case 0x0: this.table = MetadataConstants.ElementType.Field; break;
			case 0x1: this.table = MetadataConstants.ElementType.U4; break;
		}
		rid = (codedIndex >> 1);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.Field: packed = 0; break;
			case MetadataConstants.ElementType.U4: packed = 1; break;
			default: return 0;
		}
		packed |= (this.rid << 1);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetHasFieldMarshalTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.Field, MetadataConstants.ElementType.U4};
	}
}

/// <summary>
/// Represents the table index HasDeclSecurity.
/// </summary>
public class HasDeclSecurityToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected HasDeclSecurityToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasDeclSecurityToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasDeclSecurityToken(uint codedIndex)
	{
		switch (codedIndex & 0x3)
		{
			case 0x0: this.table = MetadataConstants.ElementType.TypeDef; break;
			case 0x1: this.table = MetadataConstants.ElementType.MethodDef; break;
			case 0x2: this.table = MetadataConstants.ElementType.Assembly; break;
		}
		rid = (codedIndex >> 2);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.TypeDef: packed = 0; break;
			case MetadataConstants.ElementType.MethodDef: packed = 1; break;
			case MetadataConstants.ElementType.Assembly: packed = 2; break;
			default: return 0;
		}
		packed |= (this.rid << 2);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetHasDeclSecurityTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.TypeDef, MetadataConstants.ElementType.MethodDef, MetadataConstants.ElementType.Assembly};
	}
}

/// <summary>
/// Represents the table index MemberRefParent.
/// </summary>
public class MemberRefParentToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected MemberRefParentToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public MemberRefParentToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public MemberRefParentToken(uint codedIndex)
	{
		switch (codedIndex & 0x7)
		{
			case 0x0: this.table = MetadataConstants.ElementType.TypeDef; break;
			case 0x1: this.table = MetadataConstants.ElementType.TypeRef; break;
			case 0x2: this.table = MetadataConstants.ElementType.SzArray; break;
			case 0x3: this.table = MetadataConstants.ElementType.MethodDef; break;
			case 0x4: this.table = MetadataConstants.ElementType.TypeSpec; break;
		}
		rid = (codedIndex >> 3);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.TypeDef: packed = 0; break;
			case MetadataConstants.ElementType.TypeRef: packed = 1; break;
			case MetadataConstants.ElementType.SzArray: packed = 2; break;
			case MetadataConstants.ElementType.MethodDef: packed = 3; break;
			case MetadataConstants.ElementType.TypeSpec: packed = 4; break;
			default: return 0;
		}
		packed |= (this.rid << 3);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetMemberRefParentTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.TypeDef, MetadataConstants.ElementType.TypeRef, MetadataConstants.ElementType.SzArray, MetadataConstants.ElementType.MethodDef, MetadataConstants.ElementType.TypeSpec};
	}
}

/// <summary>
/// Represents the table index HasSemantics.
/// </summary>
public class HasSemanticsToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected HasSemanticsToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasSemanticsToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public HasSemanticsToken(uint codedIndex)
	{
		switch (codedIndex & 0x1)
		{
			case 0x0: this.table = MetadataConstants.ElementType.Event; break;
			case 0x1: this.table = MetadataConstants.ElementType.Property; break;
		}
		rid = (codedIndex >> 1);
	}
	
	/// <summary>
	/// Constructor with an unpacked table index.
	/// </summary>
	/// <param name="table">The table of the index.</param>
	/// <param name="Row">The row in the table.</param>
	public HasSemanticsToken(MetadataConstants.ElementType table, uint Row) : base(table, Row)
	{
		if (System.Array.IndexOf(GetHasSemanticsTables(), table) == -1) {
			throw new System.ArgumentException(table.ToString());
		}
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.Event: packed = 0; break;
			case MetadataConstants.ElementType.Property: packed = 1; break;
			default: return 0;
		}
		packed |= (this.rid << 1);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetHasSemanticsTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.Event, MetadataConstants.ElementType.Property};
	}
}

/// <summary>
/// Represents the table index MethodDefOrRef.
/// </summary>
public class MethodDefOrRefToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected MethodDefOrRefToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public MethodDefOrRefToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public MethodDefOrRefToken(uint codedIndex)
	{
		switch (codedIndex & 0x1)
		{
			case 0x0: this.table = MetadataConstants.ElementType.MethodDef; break;
			case 0x1: this.table = MetadataConstants.ElementType.MemberRef; break;
		}
		rid = (codedIndex >> 1);
	}
	
	/// <summary>
	/// Constructor with an unpacked table index.
	/// </summary>
	/// <param name="table">The table of the index.</param>
	/// <param name="Row">The row in the table.</param>
	public MethodDefOrRefToken(MetadataConstants.ElementType table, uint Row)
	{
		switch (table)
		{
			case MetadataConstants.ElementType.MethodDef:
			case MetadataConstants.ElementType.MemberRef:
				this.table = table;
				this.rid = Row;
				return;
		}

		throw new System.ArgumentException(table.ToString());
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.MethodDef: packed = 0; break;
			case MetadataConstants.ElementType.MemberRef: packed = 1; break;
			default: return 0;
		}
		packed |= (this.rid << 1);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetMethodDefOrRefTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.MethodDef, MetadataConstants.ElementType.MemberRef};
	}
}

/// <summary>
/// Represents the table index MemberForwarded.
/// </summary>
public class MemberForwardedToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected MemberForwardedToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public MemberForwardedToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public MemberForwardedToken(uint codedIndex)
	{
		switch (codedIndex & 0x1)
		{
			case 0x0: this.table = MetadataConstants.ElementType.Field; break;
			case 0x1: this.table = MetadataConstants.ElementType.MethodDef; break;
		}
		rid = (codedIndex >> 1);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.Field: packed = 0; break;
			case MetadataConstants.ElementType.MethodDef: packed = 1; break;
			default: return 0;
		}
		packed |= (this.rid << 1);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetMemberForwardedTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.Field, MetadataConstants.ElementType.MethodDef};
	}
}

/// <summary>
/// Represents the table index Implementation.
/// </summary>
public class ImplementationToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected ImplementationToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public ImplementationToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public ImplementationToken(uint codedIndex)
	{
		switch (codedIndex & 0x3)
		{
			case 0x0: this.table = MetadataConstants.ElementType.File; break;
			case 0x1: this.table = MetadataConstants.ElementType.AssemblyRef; break;
			case 0x2: this.table = MetadataConstants.ElementType.ExportedType; break;
		}
		rid = (codedIndex >> 2);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.File: packed = 0; break;
			case MetadataConstants.ElementType.AssemblyRef: packed = 1; break;
			case MetadataConstants.ElementType.ExportedType: packed = 2; break;
			default: return 0;
		}
		packed |= (this.rid << 2);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetImplementationTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.File, MetadataConstants.ElementType.AssemblyRef, MetadataConstants.ElementType.ExportedType};
	}
}

/// <summary>
/// Represents the table index CustomAttributeType.
/// </summary>
public class CustomAttributeTypeToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected CustomAttributeTypeToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public CustomAttributeTypeToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public CustomAttributeTypeToken(uint codedIndex)
	{
		switch (codedIndex & 0x7)
		{
			case 0x0: this.table = MetadataConstants.ElementType.NotUsed; break;
			case 0x1: this.table = MetadataConstants.ElementType.NotUsed; break;
			case 0x2: this.table = MetadataConstants.ElementType.MethodDef; break;
			case 0x3: this.table = MetadataConstants.ElementType.MemberRef; break;
			case 0x4: this.table = MetadataConstants.ElementType.NotUsed; break;
		}
		rid = (codedIndex >> 3);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.MethodDef: packed = 2; break;
			case MetadataConstants.ElementType.MemberRef: packed = 3; break;
			default: return 0;
		}
		packed |= (this.rid << 3);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetCustomAttributeTypeTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.MethodDef, MetadataConstants.ElementType.MemberRef, MetadataConstants.ElementType.NotUsed, MetadataConstants.ElementType.NotUsed, MetadataConstants.ElementType.NotUsed};
	}
}

/// <summary>
/// Represents the table index ResolutionScope.
/// </summary>
public class ResolutionScopeToken : CodedToken
{
	/// <summary>
	/// Constructor.
	/// </summary>
	protected ResolutionScopeToken() {}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public ResolutionScopeToken(ushort codedIndex) : this((uint)codedIndex) { }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="codedIndex">Packed index.</param>
	public ResolutionScopeToken(uint codedIndex)
	{
		switch (codedIndex & 0x3)
		{
			case 0x0: this.table = MetadataConstants.ElementType.Void; break;
			case 0x1: this.table = MetadataConstants.ElementType.SzArray; break;
			case 0x2: this.table = MetadataConstants.ElementType.AssemblyRef; break;
			case 0x3: this.table = MetadataConstants.ElementType.TypeRef; break;
		}
		rid = (codedIndex >> 2);
	}

	/// <summary>
	/// Converts the unpacked table index to packed.
	/// </summary>
	/// <returns>Packed table index.</returns>
	public override uint Encode()
	{
		uint packed = 0;
		switch (this.table)
		{
			case MetadataConstants.ElementType.Void: packed = 0; break;
			case MetadataConstants.ElementType.SzArray: packed = 1; break;
			case MetadataConstants.ElementType.AssemblyRef: packed = 2; break;
			case MetadataConstants.ElementType.TypeRef: packed = 3; break;
			default: return 0;
		}
		packed |= (this.rid << 2);

		return packed;
	}

	
	public static MetadataConstants.ElementType[] GetResolutionScopeTables() {
		return new MetadataConstants.ElementType[] {MetadataConstants.ElementType.Void, MetadataConstants.ElementType.SzArray, MetadataConstants.ElementType.AssemblyRef, MetadataConstants.ElementType.TypeRef};
	}
}
