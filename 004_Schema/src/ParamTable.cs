/// <summary>
/// Represents the table Param.
/// </summary>
public class ParamTable : MetadataTable{
	/// <summary>
	/// Creates an empty table that follows the structure given by
	/// metadata file.
	/// </summary>
	/// <param name="streamSize">The size of the stream containing the table itself.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public ParamTable(uint streamSize, MetadataTables config)
		: base(MetadataConstants.ElementType.U4, streamSize)
	{
		this.Columns.Add(new System.Data.DataColumn("Flags", typeof(MetadataConstants.ParamFlags)));
		this.Columns.Add(new System.Data.DataColumn("Sequence", typeof(ushort)));
		this.Columns.Add(new System.Data.DataColumn("Name", typeof(uint)));
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		this.ColumnWidths = new byte[]{((byte)(2)), ((byte)(2)), ((byte)(((stringIndex)  ? 4 : 2)))}	;
	}

	/// <summary>
	/// Overrides LoadRows, which loads state from a file at the specified
	/// position.
	/// </summary>
	/// <param name="_in">The stream that contains the stream data.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public override void LoadRows(System.IO.BinaryReader _in, MetadataTables config) {
		base.LoadRows(_in, config);
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		this.BeginLoadData();
		for (uint rowCounter = 0; rowCounter < this.ExpectedRowCount; rowCounter++)
		{
			System.Data.DataRow row = this.NewRow();
			row["Flags"] = ((MetadataConstants.ParamFlags)_in.ReadUInt16());
			row["Sequence"] = _in.ReadUInt16();
			row["Name"] = (((stringIndex)  ? _in.ReadUInt32() : _in.ReadUInt16()));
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
		bool stringIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
		for (int index = 0; index < this.Rows.Count; index++)
		{
			System.Data.DataRow row = this.Rows[index];
			output.Write(((ushort)((MetadataConstants.ParamFlags)row["Flags"])));
			output.Write(((ushort)(row["Sequence"])));
			this.WriteIndex(output, row["Name"], stringIndex);
		}
	}
}
