/*
 * Holds the MethodSemantics table: 2-byte semantics flags, a row index into the Method table and a
 * HasSemantics coded token for the association. The method width is the Method row-index size, and
 * the association width is the coded-index size over HasSemanticsToken's tables. LoadRows and
 * SaveRows compute both again from the header and handle Semantics, Method and Association in that
 * order.
 */
using System.Data;
using System.IO;

/// <summary>
/// Represents the MethodSemantics table.
/// </summary>
public class MethodSemanticsTable : MetadataTable
{
    public MethodSemanticsTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.MethodSemantics, rowCount)
    {
        this.Columns.Add(new DataColumn("Semantics", typeof(MetadataConstants.MethodSemanticsAttributes)));
        DataColumn c = new DataColumn("Method", typeof(CodedToken));
        this.Columns.Add(c);
        this.Columns.Add(new DataColumn("Association", typeof(HasSemanticsToken)));
        // Method is the key, so each method has at most one semantics row once constraints are
        // turned back on.
        this.PrimaryKey = new DataColumn[] { c };

        uint methodIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.Method);
        uint hasSemanticsSize = header.GetCodedIndexSize(HasSemanticsToken.GetHasSemanticsTables());

        // For example, a 2-byte method index and a 2-byte association token make 2 + 2 + 2 = 6
        // bytes per row.
        this.ColumnWidths = new byte[] { 2, (byte)methodIndexSize, (byte)hasSemanticsSize };//methodIndexSize+hasSemanticsSize+2
    }

    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint methodIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.Method);
        uint hasSemanticsSize = header.GetCodedIndexSize(HasSemanticsToken.GetHasSemanticsTables());

        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // Semantics is read as 16 bits and cast to the enum, so bits that match no named
            // member are kept.
            row["Semantics"] = (MetadataConstants.MethodSemanticsAttributes)br.ReadUInt16();
            // The method index is tagged with ElementType.Method, so it can be written back
            // through WriteCodedIndex.
            row["Method"] = new CodedToken(MetadataConstants.ElementType.Method, methodIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            row["Association"] = new HasSemanticsToken(hasSemanticsSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }

    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);

        uint methodIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.Method);
        uint hasSemanticsSize = header.GetCodedIndexSize(HasSemanticsToken.GetHasSemanticsTables());

        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Unboxing as the enum and converting to ushort writes the same 2 bytes that were
            // read.
            bw.Write((ushort)(MetadataConstants.MethodSemanticsAttributes)row["Semantics"]);
            WriteCodedIndex(bw, row["Method"], methodIndexSize);
            WriteCodedIndex(bw, row["Association"], hasSemanticsSize);
        }
    }
}
