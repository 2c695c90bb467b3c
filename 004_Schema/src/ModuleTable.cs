/*
 * Holds the Module table: a 2-byte generation number, a string heap index for the name, and three
 * GUID heap indexes named Mvid, EncId and EncBaseId. The name width follows StringIndexSize. All
 * three GUID columns share the GuidIndexSize flag: 4 bytes when it is set, 2 bytes otherwise. The
 * base is constructed with ElementType.Void, and LoadRows and SaveRows compute the flags again and
 * handle the five fields in column order.
 */
using System;
using System.Data;
using System.IO;

/// <summary>
/// Represents the Module table.
/// </summary>
public class ModuleTable : MetadataTable
{
    public ModuleTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.Void, rowCount)
    {
        this.Columns.Add(new DataColumn("Generation", typeof(ushort)));
        this.Columns.Add(new DataColumn("Name", typeof(uint)));
        this.Columns.Add(new DataColumn("Mvid", typeof(uint)));
        this.Columns.Add(new DataColumn("EncId", typeof(uint)));
        this.Columns.Add(new DataColumn("EncBaseId", typeof(uint)));
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool guidSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.GuidIndexSize);

        // For example, 2-byte strings and 2-byte GUID indexes give 2 + 2 + 2 + 2 + 2 = 10 bytes
        // per row; with both flags set a row is 2 + 4 + 4 + 4 + 4 = 18 bytes.
        this.ColumnWidths = new byte[] {
              2,      //Generation
              (byte)(stringSize ? 4 : 2), //Name
              (byte)(guidSize ? 4 : 2), //Mvid
              (byte)(guidSize ? 4 : 2), //EncId
              (byte)(guidSize ? 4 : 2)};//EncBaseId
    }

    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool guidSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.GuidIndexSize);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // Generation is always 2 bytes and is stored as a ushort to match its column.
            row["Generation"] = br.ReadUInt16();
            row["Name"] = stringSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            // The GUID columns hold heap indexes widened to uint, not the GUID values themselves.
            row["Mvid"] = guidSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            row["EncId"] = guidSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            row["EncBaseId"] = guidSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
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
        bool guidSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.GuidIndexSize);

        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Unboxing needs a boxed ushort, so a DBNull Generation throws here.
            bw.Write((ushort)row["Generation"]);
            WriteIndex(bw, row["Name"], stringSize);
            WriteIndex(bw, row["Mvid"], guidSize);
            WriteIndex(bw, row["EncId"], guidSize);
            // Fields are written in the order they were read, so rows keep their layout on disk.
            WriteIndex(bw, row["EncBaseId"], guidSize);
        }
    }
}
