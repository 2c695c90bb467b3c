/// <summary>
/// Represents the table PropertyMap.
/// </summary>
public class PropertyMapTable : MetadataTable{
	/// <summary>
	/// Creates an empty table that follows the structure given by
	/// metadata file.
	/// </summary>
	/// <param name="streamSize">The size of the stream containing the table itself.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public PropertyMapTable(uint streamSize, MetadataTables config)
		: base(MetadataConstants.ElementType.PropertyMap, streamSize)
	{
		System.Data.DataColumn dataColumn0 = new System.Data.DataColumn("Parent", typeof(CodedToken));
		this.Columns.Add(dataColumn0);
		this.Columns.Add(new System.Data.DataColumn("PropertyList", typeof(CodedToken)));
		uint typeDefIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
		uint propertyIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.Property);
		this.PrimaryKey = new System.Data.DataColumn[]{dataColumn0};
		this.ColumnWidths = new byte[]{((byte)(typeDefIndexSize)), ((byte)(propertyIndexSize))}	;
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
		uint propertyIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.Property);
		this.BeginLoadData();
		for (uint rowCounter = 0; rowCounter < this.ExpectedRowCount; rowCounter++)
		{
			System.Data.DataRow row = this.NewRow();
			row["Parent"] = new CodedToken(MetadataConstants.ElementType.TypeDef, ((typeDefIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
			row["PropertyList"] = new CodedToken(MetadataConstants.ElementType.Property, ((propertyIndexSize == 2)  ? _in.ReadUInt16() : _in.ReadUInt32()));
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
		uint propertyIndexSize = config.GetRowIndexSize(MetadataConstants.ElementType.Property);
		for (int index = 0; index < this.Rows.Count; index++)
		{
			System.Data.DataRow row = this.Rows[index];
			this.WriteCodedIndex(output, row["Parent"], typeDefIndexSize);
			this.WriteCodedIndex(output, row["PropertyList"], propertyIndexSize);
		}
	}
}
