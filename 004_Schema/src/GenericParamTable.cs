/*
 * Holds the GenericParam table: a 2-byte number, 2-byte attribute flags, a TypeOrMethodDef coded
 * token for the owner and a string heap index for the name. The constructor fixes these widths,
 * and LoadRows and SaveRows handle the four fields of each row in that order. The owner width is
 * the coded-index size over TypeOrMethodDefToken's tables, and the name width follows the
 * StringIndexSize flag.
 */
using System;
using System.Data;
using System.IO;


/// <summary>
/// Represents the GenericParam table.
/// </summary>
public class GenericParamTable : MetadataTable
{
    public GenericParamTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.GenericParam, rowCount)
    {
        this.Columns.Add(new DataColumn("Number", typeof(ushort)));
        this.Columns.Add(new DataColumn("Flags", typeof(MetadataConstants.GenericParamAttributes)));
        // No primary key is set on this column, so several parameters may share one owner.
        DataColumn c = new DataColumn("Owner", typeof(TypeOrMethodDefToken));
        this.Columns.Add(c);
        this.Columns.Add(new DataColumn("Name", typeof(uint)));
        uint tcoSize = header.GetCodedIndexSize(TypeOrMethodDefToken.GetTypeOrMethodDefTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        // For example, a 2-byte owner token and 4-byte string indexes give a 2 + 2 + 2 + 4 =
        // 10-byte row.
        this.ColumnWidths = new byte[] { 2, 2, (byte)tcoSize , (byte)(stringSize ? 4 : 2)};
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint tcoSize = header.GetCodedIndexSize(TypeOrMethodDefToken.GetTypeOrMethodDefTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // Number is stored as a ushort to match its column, and SaveRows unboxes it as a
            // ushort.
            row["Number"] = br.ReadUInt16();
            // Flags are read as 16 bits and cast to the enum, so bits that match no named member
            // are kept.
            row["Flags"] = (MetadataConstants.GenericParamAttributes)br.ReadUInt16();
            row["Owner"] = new TypeOrMethodDefToken(tcoSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            row["Name"] = stringSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint tcoSize = header.GetCodedIndexSize(TypeOrMethodDefToken.GetTypeOrMethodDefTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Unboxing needs exactly a boxed ushort; a row holding DBNull here throws.
            bw.Write((ushort)row["Number"]);
            bw.Write((ushort)(MetadataConstants.GenericParamAttributes)row["Flags"]);
            WriteCodedIndex(bw, row["Owner"], tcoSize);
            WriteIndex(bw, row["Name"], stringSize);
        }
    }
}
