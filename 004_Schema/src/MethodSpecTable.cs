/*
 * Holds the MethodSpec table: a MethodDefOrRef coded token for the method and a blob heap index
 * for its instantiation. The token width is the coded-index size over MethodDefOrRefToken's
 * tables. The blob width is 4 bytes with BlobIndexSize set and 2 bytes without it. LoadRows reads
 * and SaveRows writes the two fields of each row in that order.
 */
using System.Data;
using System.IO;

/// <summary>
/// Represents the MethodSpec table.
/// </summary>
public class MethodSpecTable : MetadataTable
{
    public MethodSpecTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.MethodSpec, rowCount)
    {
        this.Columns.Add(new DataColumn("Method", typeof(MethodDefOrRefToken)));
        this.Columns.Add(new DataColumn("Instantiation", typeof(uint)));

        uint methodIndexSize = header.GetCodedIndexSize(MethodDefOrRefToken.GetMethodDefOrRefTables());
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        // For example, a 2-byte method token and 4-byte blobs give a 6-byte row. No primary key is
        // set, so duplicate rows are kept.
        this.ColumnWidths = new byte[] { (byte)methodIndexSize, (byte)(blobSize ? 4 : 2) };
    }

    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint methodIndexSize = header.GetCodedIndexSize(MethodDefOrRefToken.GetMethodDefOrRefTables());
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            row["Method"] = new MethodDefOrRefToken(methodIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            // The blob index is widened to uint, so the column holds uint whatever the blob heap
            // size.
            row["Instantiation"] = blobSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }

    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint methodIndexSize = header.GetCodedIndexSize(MethodDefOrRefToken.GetMethodDefOrRefTables());
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            WriteCodedIndex(bw, row["Method"], methodIndexSize);
            // The same flag that chose the read width picks the written width.
            WriteIndex(bw, row["Instantiation"], blobSize);
        }
    }
}
