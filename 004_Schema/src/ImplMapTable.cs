/*
 * Holds the ImplMap table: 2-byte mapping flags, a MemberForwarded coded token, a string heap
 * index for the import name and an import-scope row index. The widths come from the header: the
 * coded-index size over MemberForwardedToken's tables, the StringIndexSize flag, and the row-index
 * size reported for ElementType.SzArray. That same element type also tags the ImportScope token.
 * LoadRows and SaveRows handle the four fields in column order, computing each width again from
 * the header.
 */
using System.Data;
using System.IO;


/// <summary>
/// Represents the ImplMap table.
/// </summary>
public class ImplMapTable : MetadataTable
{
    public ImplMapTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.ImplMap, rowCount)
    {
        this.Columns.Add(new DataColumn("MappingFlags", typeof(MetadataConstants.PInvokeAttributes)));
        DataColumn c = new DataColumn("MemberForwarded", typeof(MemberForwardedToken));
        this.Columns.Add(c);
        this.Columns.Add(new DataColumn("ImportName", typeof(uint)));
        this.Columns.Add(new DataColumn("ImportScope", typeof(CodedToken)));
        // MemberForwarded is the key, so each forwarded member has at most one mapping row.
        this.PrimaryKey = new DataColumn[] { c };
        // The scope width is the row-index size the header gives for ElementType.SzArray. LoadRows
        // tags the token with the same element type, so the two must stay in step.
        uint scopeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.SzArray);
        uint forwardedSize = header.GetCodedIndexSize(MemberForwardedToken.GetMemberForwardedTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        // For example, a 2-byte forwarded token, 2-byte strings and a 2-byte scope give 2 + 2 + 2
        // + 2 = 8 bytes per row.
        this.ColumnWidths = new byte[] {
                              2,//MappingFlags
                              (byte)forwardedSize,//MemberForwarded
                              (byte)(stringSize ? 4 : 2),//ImportName
                              (byte)scopeIndexSize};//ImportScope
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint scopeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.SzArray);
        uint forwardedSize = header.GetCodedIndexSize(MemberForwardedToken.GetMemberForwardedTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // MappingFlags is 16 bits on disk, and the cast keeps bits that match no named member.
            row["MappingFlags"] = (MetadataConstants.PInvokeAttributes)br.ReadUInt16();
            row["MemberForwarded"] = new MemberForwardedToken(forwardedSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            row["ImportName"] = stringSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            // The scope index is wrapped as a token tagged with ElementType.SzArray, so
            // WriteCodedIndex can write it back at scopeIndexSize.
            row["ImportScope"] = new CodedToken(MetadataConstants.ElementType.SzArray,
                scopeIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint scopeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.SzArray);
        uint forwardedSize = header.GetCodedIndexSize(MemberForwardedToken.GetMemberForwardedTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            bw.Write((ushort)(MetadataConstants.PInvokeAttributes)row["MappingFlags"]);
            WriteCodedIndex(bw, row["MemberForwarded"], forwardedSize);
            WriteIndex(bw, row["ImportName"], stringSize);
            // ImportScope is written at the width it was read with, so each row keeps its size on
            // disk.
            WriteCodedIndex(bw, row["ImportScope"], scopeIndexSize);
        }
    }
}
