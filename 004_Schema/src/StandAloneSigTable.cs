/// <summary>
/// Represents the table StandAloneSig.
/// </summary>
public class StandAloneSigTable : MetadataTable{
	/// <summary>
	/// Creates an empty table that follows the structure given by
	/// metadata file.
	/// </summary>
	/// <param name="streamSize">The size of the stream containing the table itself.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public StandAloneSigTable(uint streamSize, MetadataTables config)
		: base(MetadataConstants.ElementType.StandAloneSig, streamSize)
	{
		this.Columns.Add(new System.Data.DataColumn("Signature", typeof(uint)));
		bool blobIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
		this.ColumnWidths = new byte[]{((byte)(((blobIndex)  ? 4 : 2)))}	;
	}

	/// <summary>
	/// Overrides LoadRows, which loads state from a file at the specified
	/// position.
	/// </summary>
	/// <param name="_in">The stream that contains the stream data.</param>
	/// <param name="config">The configuration to determine stream sizes.</param>
	public override void LoadRows(System.IO.BinaryReader _in, MetadataTables config) {
		base.LoadRows(_in, config);
		bool blobIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
		this.BeginLoadData();
		for (uint rowCounter = 0; rowCounter < this.ExpectedRowCount; rowCounter++)
		{
			System.Data.DataRow row = this.NewRow();
			row["Signature"] = (((blobIndex)  ? _in.ReadUInt32() : _in.ReadUInt16()));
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
		bool blobIndex = config.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
		for (int index = 0; index < this.Rows.Count; index++)
		{
			System.Data.DataRow row = this.Rows[index];
			this.WriteIndex(output, row["Signature"], blobIndex);
		}
	}
}
