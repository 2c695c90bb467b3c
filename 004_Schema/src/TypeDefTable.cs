/// <summary>
/// Represents the table TypeDef.
/// </summary>
public class TypeDefTable : MetadataTable{
	/// <summary>
	/// Creates an empty table that follows the structure given by
	/// metadata file.
	/// </summary>
	/// <param name="streamSize">The size of the stream containing the table itself.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public TypeDefTable(uint streamSize, MetadataTables config)
		: base(MetadataConstants.ElementType.TypeDef, streamSize)
	{
		this.Columns.Add(new System.Data.DataColumn("Flags", typeof(MetadataConstants.TypeFlags)));
		this.Columns.Add(new System.Data.DataColumn("TypeName", typeof(uint)));
		this.Columns.Add(new System.Data.DataColumn("TypeNamespace", typeof(uint)));
		this.Columns.Add(new System.Data.DataColumn("Extends", typeof(TypeDefOrRefToken)));
		this.Columns.Add(new System.Data.DataColumn("FieldList", typeof(CodedToken)));
		this.Columns.Add(new System.Data.DataColumn("MethodList", typeof(CodedToken)));
		uint fieldIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.Field);
		uint methodDefIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.MethodDef);
		uint typeDefOrRefIndexSize = config.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		this.ColumnWidths = new byte[]{((byte)(4)), ((byte)(((stringIndex)  ? 4 : 2))), ((byte)(((stringIndex)  ? 4 : 2))), ((byte)(typeDefOrRefIndexSize)), ((byte)(fieldIndexSize)), ((byte)(methodDefIndexSize))}	;
	}

	/// <summary>
	/// Overrides LoadRows, which loads state from a file at the specified
	/// position.
	/// </summary>
	/// <param name="_in">The stream that contains the stream data.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public override void LoadRows(System.IO.BinaryReader _in, MetadataTables config) {
		base.LoadRows(_in, config);
		uint fieldIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.Field);
		uint methodDefIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.MethodDef);
		uint typeDefOrRefIndexSize = config.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		this.BeginLoadData();
		for (uint rowCounter = 0; rowCounter < this.ExpectedRowCount; rowCounter++)
		{
			System.Data.DataRow row = this.NewRow();
			row["Flags"] = ((MetadataConstants.TypeFlags)_in.ReadUInt32());
			row["TypeName"] = (((stringIndex)  ? _in.ReadUInt32() : _in.ReadUInt16()));
			row["TypeNamespace"] = (((stringIndex)  ? _in.ReadUInt32() : _in.ReadUInt16()));
			row["Extends"] = new TypeDefOrRefToken(((typeDefOrRefIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
			row["FieldList"] = new CodedToken(MetadataConstants.ElementType.Field, ((fieldIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
			row["MethodList"] = new CodedToken(MetadataConstants.ElementType.MethodDef, ((methodDefIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
			this.Rows.Add(row);
		}
		this.EndLoadData();
		this.AcceptChanges();
	}

	/// <summary>
	/// Overrides write to write a stream to the file.
	/// </summary>
	/// <param name="output">The stream to write to.</param>
	/// <param name="config">The configuration to determine sizes.</param>
	public override void SaveRows(System.IO.BinaryWriter output, MetadataTables config) {
		long startStreamPos = output.BaseStream.Position;
		base.SaveRows(output, config);
		uint fieldIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.Field);
		uint methodDefIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.MethodDef);
		uint typeDefOrRefIndexSize = config.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		for (int index = 0; index < this.Rows.Count; index++)
		{
			System.Data.DataRow row = this.Rows[index];
			output.Write(((uint)((MetadataConstants.TypeFlags)row["Flags"])));
			this.WriteIndex(output, row["TypeName"], stringIndex);
			this.WriteIndex(output, row["TypeNamespace"], stringIndex);
			this.WriteCodedIndex(output, row["Extends"], typeDefOrRefIndexSize);
			this.WriteCodedIndex(output, row["FieldList"], fieldIndexSize);
			this.WriteCodedIndex(output, row["MethodList"], methodDefIndexSize);
		}
	}
}
