/*
 * Holds the GenericParamConstraint table, which maps an owner row index in the GenericParam table
 * to a TypeDefOrRef coded token for the constraint. Owner is kept as a plain uint rather than a
 * token. Reading picks 2 or 4 bytes from the GenericParam row-index size, and writing turns that
 * size back into the boolean that WriteIndex takes. The Constraint width is the coded-index size
 * over the tables TypeDefOrRefToken lists.
 */
using System.Data;
using System.IO;


/// <summary>
/// Represents the GenericParamConstraint table.
/// </summary>
public class GenericParamConstraintTable : MetadataTable
{
    public GenericParamConstraintTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.GenericParamConstraint, rowCount)
    {
        this.Columns.Add(new DataColumn("Owner", typeof(uint)));
        this.Columns.Add(new DataColumn("Constraint", typeof(TypeDefOrRefToken)));
        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.GenericParam);
        uint tcoSize = header.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        // No primary key is set, so one owner may have several constraint rows.
        ColumnWidths = new byte[] { (byte)typeIndexSize, (byte)tcoSize };
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.GenericParam);
        uint tcoSize = header.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            row["Owner"] =
                typeIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32();
            row["Constraint"] = new TypeDefOrRefToken(tcoSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.GenericParam);
        uint tcoSize = header.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // A size of 4 selects the wide form; any other size, including 2, selects the narrow
            // one.
            WriteIndex(bw, row["Owner"], typeIndexSize == 4);
            WriteCodedIndex(bw, row["Constraint"], tcoSize);
        }
    }
}
