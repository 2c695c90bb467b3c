/*
 * Holds the File table: a 4-byte flag word, a string heap index for the name and a blob heap index
 * for the hash. Each heap index is 4 bytes when the header sets the matching heap-size flag and 2
 * bytes otherwise. The constructor records those widths. LoadRows and SaveRows compute them again
 * from the header and handle each row's fields in column order. No primary key is set, so
 * duplicate rows are kept.
 */
using System;
using System.Data;
using System.IO;


/// <summary>
/// Represents the File table.
/// </summary>
public class FileTable : MetadataTable
{
    public FileTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.File, rowCount)
    {
        this.Columns.Add(new DataColumn("Flags", typeof(MetadataConstants.BoolFlag)));
        this.Columns.Add(new DataColumn("Name", typeof(uint)));
        this.Columns.Add(new DataColumn("HashValue", typeof(uint)));
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        // For example, with the string flag set and the blob flag clear the widths are 4, 4 and 2,
        // giving a 10-byte row.
        this.ColumnWidths = new byte[] {
                              4,//Flags
                              (byte)(stringSize ? 4 : 2),//Name
                              (byte)(blobSize ? 4 : 2)};//HashValue
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // The full 32-bit value is cast to the enum, so bits that match no named member are
            // kept.
            row["Flags"] = (MetadataConstants.BoolFlag)br.ReadUInt32();
            row["Name"] = stringSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            row["HashValue"] = blobSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Unboxing as the enum and then converting to uint writes the same 4-byte value that
            // was read.
            bw.Write((uint)(MetadataConstants.BoolFlag)row["Flags"]);
            WriteIndex(bw, row["Name"], stringSize);
            WriteIndex(bw, row["HashValue"], blobSize);
        }
    }
}
