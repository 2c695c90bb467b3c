/*
 * Holds the ModuleRef table, whose rows hold only a string heap index for the module name. That
 * index is 4 bytes when the header sets StringIndexSize and 2 bytes otherwise. The base is
 * constructed with ElementType.SzArray as its element type. LoadRows reads and SaveRows writes one
 * index per row.
 */
using System.Data;
using System.IO;

/// <summary>
/// Represents the ModuleRef table.
/// </summary>
public class ModuleRefTable : MetadataTable
{
    public ModuleRefTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.SzArray, rowCount)
    {
        this.Columns.Add(new DataColumn("Name", typeof(uint)));
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        // There is one column, so each row is 2 or 4 bytes in total.
        this.ColumnWidths = new byte[] { (byte)(stringSize ? 4 : 2) };
    }

    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);

        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // The index is widened to uint, so the column holds either width.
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
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {

            DataRow row = this.Rows[i];
            // The same flag used for reading decides between 2 and 4 bytes.
            WriteIndex(bw, row["Name"], stringSize);
        }
    }
}
