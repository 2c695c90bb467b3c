/*
 * Holds the ManifestResource table: a 4-byte offset, 4-byte attribute flags, a string heap index
 * for the name and an Implementation coded token. The name is 4 bytes when the header's
 * StringIndexSize flag is set and 2 bytes otherwise. The Implementation width is the coded-index
 * size over the tables ImplementationToken lists. LoadRows and SaveRows compute both widths again
 * from the header and handle the four fields in column order.
 */
using System;
using System.Data;
using System.IO;


/// <summary>
/// Represents the ManifestResource table.
/// </summary>
public class ManifestResourceTable : MetadataTable
{
    public ManifestResourceTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.ManifestResource, rowCount)
    {
        this.Columns.Add(new DataColumn("Offset", typeof(uint)));
        this.Columns.Add(new DataColumn("Flags", typeof(MetadataConstants.ManifestResourceAttributes)));
        this.Columns.Add(new DataColumn("Name", typeof(uint)));
        DataColumn c = new DataColumn("Implementation", typeof(ImplementationToken));
        this.Columns.Add(c);

        // For example, 4-byte strings and a 2-byte Implementation token give 4 + 4 + 4 + 2 = 14
        // bytes per row.
        uint impIndexSize = header.GetCodedIndexSize(ImplementationToken.GetImplementationTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        this.ColumnWidths = new byte[] {
                              4,//Offset
                              4,//Flags
                              (byte)(stringSize ? 4 : 2),//Name
                              (byte)impIndexSize};
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint impIndexSize = header.GetCodedIndexSize(ImplementationToken.GetImplementationTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            row["Offset"] = br.ReadUInt32();
            // Flags take a full 32 bits here and are cast to the enum, keeping bits that match no
            // named member.
            row["Flags"] = (MetadataConstants.ManifestResourceAttributes)br.ReadUInt32();
            row["Name"] = stringSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            // A 2-byte Implementation value is widened to uint before the token is built.
            row["Implementation"] = new ImplementationToken(impIndexSize == 2
                        ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint impIndexSize = header.GetCodedIndexSize(ImplementationToken.GetImplementationTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            bw.Write((uint)row["Offset"]);
            // The value is unboxed as the enum and then converted to uint, so exactly 4 bytes are
            // written.
            bw.Write((uint)(MetadataConstants.ManifestResourceAttributes)row["Flags"]);
            WriteIndex(bw, row["Name"], stringSize);
            // Implementation is written at impIndexSize, the width it was read with.
            WriteCodedIndex(bw, row["Implementation"], impIndexSize);
        }
    }
}
