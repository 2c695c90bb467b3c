/*
 * Holds the FieldMarshal table, where each row links a HasFieldMarshal coded token (Parent) to a
 * blob heap index (NativeType). The constructor takes the Parent width from the coded-index size
 * over the tables HasFieldMarshalToken lists. It takes the blob width from the header's
 * BlobIndexSize flag: 4 bytes when the flag is set, 2 otherwise. LoadRows and SaveRows compute
 * both widths again from the same header and handle Parent before NativeType in each row.
 */
using System.Data;
using System.IO;


/// <summary>
/// Represents the FieldMarshal table.
/// </summary>
public class FieldMarshalTable : MetadataTable
{
    public FieldMarshalTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.FieldMarshal, rowCount)
    {
        DataColumn c = new DataColumn("Parent", typeof(HasFieldMarshalToken));
        this.Columns.Add(c);
        this.Columns.Add(new DataColumn("NativeType", typeof(uint)));
        // Parent is the key, so duplicate parents fail when EndLoadData turns constraints back on.
        this.PrimaryKey = new DataColumn[] { c };
        uint parentSize = header.GetCodedIndexSize(HasFieldMarshalToken.GetHasFieldMarshalTables());
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        // With the blob flag set a row is parentSize + 4 bytes; without it, parentSize + 2.
        this.ColumnWidths = new byte[] { (byte)parentSize, (byte)(blobSize ? 4 : 2) };
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint parentSize = header.GetCodedIndexSize(HasFieldMarshalToken.GetHasFieldMarshalTables());
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            row["Parent"] = new HasFieldMarshalToken(parentSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            // A 2-byte blob index is widened to uint, so the column holds uint whatever the heap
            // size.
            row["NativeType"] = blobSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint parentSize = header.GetCodedIndexSize(HasFieldMarshalToken.GetHasFieldMarshalTables());
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            WriteCodedIndex(bw, row["Parent"], parentSize);
            // The flag that chose the read width also picks the written width, so each row keeps
            // its original size on disk.
            WriteIndex(bw, row["NativeType"], blobSize);
        }
    }
}
