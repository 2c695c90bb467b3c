/// <summary>
/// Represents the table NestedClass.
/// </summary>
public class NestedClassTable : MetadataTable{
	/// <summary>
	/// Creates an empty table that follows the structure given by
	/// metadata file.
	/// </summary>
	/// <param name="streamSize">The size of the stream containing the table itself.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public NestedClassTable(uint streamSize, MetadataTables config)
		: base(MetadataConstants.ElementType.Reserved7, streamSize)
	{
		System.Data.DataColumn dataColumn0 = new System.Data.DataColumn("NestedClass", typeof(CodedToken));
		this.Columns.Add(dataColumn0);
		this.Columns.Add(new System.Data.DataColumn("EnclosingClass", typeof(CodedToken)));
		uint typeDefIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
		this.PrimaryKey = new System.Data.DataColumn[]{dataColumn0};
		this.ColumnWidths = new byte[]{((byte)(typeDefIndexSize)), ((byte)(typeDefIndexSize))}	;
	}

	/// <summary>
	/// Overrides LoadRows, which loads state from a file at the specified
	/// position.
	/// </summary>
	/// <param name="_in">The stream that contains the stream data.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public override void LoadRows(System.IO.BinaryReader _in, MetadataTables config) {
		base.LoadRows(_in, config);
		uint typeDefIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
		this.BeginLoadData();
		for (uint rowCounter = 0; rowCounter < this.ExpectedRowCount; rowCounter++)
		{
			System.Data.DataRow row = this.NewRow();
			row["NestedClass"] = new CodedToken(MetadataConstants.ElementType.TypeDef, ((typeDefIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
			row["EnclosingClass"] = new CodedToken(MetadataConstants.ElementType.TypeDef, ((typeDefIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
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
		uint typeDefIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
		for (int index = 0; index < this.Rows.Count; index++)
		{
			System.Data.DataRow row = this.Rows[index];
			this.WriteCodedIndex(output, row["NestedClass"], typeDefIndexSize);
			this.WriteCodedIndex(output, row["EnclosingClass"], typeDefIndexSize);
		}
	}
}
