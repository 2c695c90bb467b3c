/*
 * Holds the FieldRVA table, pairing a fixed 4-byte RVA with a row index into the Field table. The
 * column widths, reading and writing all depend on the Field row-index size the header reports, so
 * that size must not change between load and save. Rows are read and written in column order, RVA
 * first.
 */
using System.Data;
using System.IO;


/// <summary>
/// Represents the FieldRVA table.
/// </summary>
public class FieldRvaTable : MetadataTable
{
    public FieldRvaTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.FieldRva, rowCount)
    {
        this.Columns.Add(new DataColumn("RVA", typeof(uint)));
        DataColumn c = new DataColumn("Field", typeof(CodedToken));
        this.Columns.Add(c);
        // Field is the key, so once EndLoadData turns constraints back on each field has at most
        // one RVA row.
        this.PrimaryKey = new DataColumn[] { c };
        uint fSize = header.GetRowIndexSize(MetadataConstants.ElementType.Field);
        this.ColumnWidths = new byte[] { 4, (byte)fSize };
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint fieldIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.Field);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            row["RVA"] = br.ReadUInt32();
            row["Field"] = new CodedToken(MetadataConstants.ElementType.Field,
                fieldIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint fieldIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.Field);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Unboxing needs a stored uint; a row whose RVA is still DBNull throws here.
            bw.Write((uint)row["RVA"]);
            WriteCodedIndex(bw, row["Field"], fieldIndexSize);
        }
    }
}
