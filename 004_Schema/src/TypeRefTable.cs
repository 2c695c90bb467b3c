/// <summary>
/// Represents the table TypeRef.
/// </summary>
public class TypeRefTable : MetadataTable{
	/// <summary>
	/// Creates an empty table that follows the structure given by
	/// metadata file.
	/// </summary>
	/// <param name="streamSize">The size of the stream containing the table itself.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public TypeRefTable(uint streamSize, MetadataTables config)
		: base(MetadataConstants.ElementType.TypeRef, streamSize)
	{
		this.Columns.Add(new System.Data.DataColumn("ResolutionScope", typeof(ResolutionScopeToken)));
		this.Columns.Add(new System.Data.DataColumn("TypeName", typeof(uint)));
		this.Columns.Add(new System.Data.DataColumn("TypeNamespace", typeof(uint)));
		uint resolutionScopeIndexSize = config.GetCodedIndexSize(ResolutionScopeToken.GetResolutionScopeTables());
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		this.ColumnWidths = new byte[]{((byte)(resolutionScopeIndexSize)), ((byte)(((stringIndex)  ? 4 : 2))), ((byte)(((stringIndex)  ? 4 : 2)))}	;
	}

	/// <summary>
	/// Overrides LoadRows, which loads state from a file at the specified
	/// position.
	/// </summary>
	/// <param name="_in">The stream that contains the stream data.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public override void LoadRows(System.IO.BinaryReader _in, MetadataTables config) {
		base.LoadRows(_in, config);
		uint resolutionScopeIndexSize = config.GetCodedIndexSize(ResolutionScopeToken.GetResolutionScopeTables());
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		this.BeginLoadData();
		for (uint rowCounter = 0; rowCounter < this.ExpectedRowCount; rowCounter++)
		{
			System.Data.DataRow row = this.NewRow();
			row["ResolutionScope"] = new ResolutionScopeToken(((resolutionScopeIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
			row["TypeName"] = (((stringIndex)  ? _in.ReadUInt32() : _in.ReadUInt16()));
			row["TypeNamespace"] = (((stringIndex)  ? _in.ReadUInt32() : _in.ReadUInt16()));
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
		uint resolutionScopeIndexSize = config.GetCodedIndexSize(ResolutionScopeToken.GetResolutionScopeTables());
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		for (int index = 0; index < this.Rows.Count; index++)
		{
			System.Data.DataRow row = this.Rows[index];
			this.WriteCodedIndex(output, row["ResolutionScope"], resolutionScopeIndexSize);
			this.WriteIndex(output, row["TypeName"], stringIndex);
			this.WriteIndex(output, row["TypeNamespace"], stringIndex);
		}
	}
}
