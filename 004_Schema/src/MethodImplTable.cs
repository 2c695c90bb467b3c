/*
 * Holds the MethodImpl table: a TypeDef row index for the class and two MethodDefOrRef coded
 * tokens, one for the body and one for the declaration. The class width is the TypeDef row-index
 * size. Both method columns share the coded-index size over MethodDefOrRefToken's tables. LoadRows
 * and SaveRows compute these widths again from the header and handle Class, MethodBody and
 * MethodDeclaration in that order.
 */
using System.Data;
using System.IO;

/// <summary>
/// Represents the MethodImpl table.
/// </summary>
public class MethodImplTable : MetadataTable
{
    public MethodImplTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.MethodImpl, rowCount)
    {
        this.Columns.Add(new DataColumn("Class", typeof(CodedToken)));
        this.Columns.Add(new DataColumn("MethodBody", typeof(MethodDefOrRefToken)));
        this.Columns.Add(new DataColumn("MethodDeclaration", typeof(MethodDefOrRefToken)));

        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint methodIndexSize = header.GetCodedIndexSize(MethodDefOrRefToken.GetMethodDefOrRefTables());

        // Both method columns use methodIndexSize. For example, a 2-byte TypeDef index and 2-byte
        // method tokens give 6 bytes per row.
        this.ColumnWidths = new byte[] { (byte)typeIndexSize, (byte)methodIndexSize, (byte)methodIndexSize };
    }

    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint methodIndexSize = header.GetCodedIndexSize(MethodDefOrRefToken.GetMethodDefOrRefTables());

        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // The class index is wrapped as a token tagged with TypeDef, so SaveRows can write it
            // through WriteCodedIndex.
            row["Class"] = new CodedToken(MetadataConstants.ElementType.TypeDef, typeIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            row["MethodBody"] = new MethodDefOrRefToken(methodIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            // MethodBody is read before MethodDeclaration. Both have the same width, so swapping
            // the order would silently exchange the two references.
            row["MethodDeclaration"] = new MethodDefOrRefToken(methodIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }

    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint methodIndexSize = header.GetCodedIndexSize(MethodDefOrRefToken.GetMethodDefOrRefTables());

        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            WriteCodedIndex(bw, row["Class"], typeIndexSize);
            WriteCodedIndex(bw, row["MethodBody"], methodIndexSize);
            // The declaration is written after the body, at the same width.
            WriteCodedIndex(bw, row["MethodDeclaration"], methodIndexSize);
        }
    }
}
