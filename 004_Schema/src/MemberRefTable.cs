/*
 * Holds the MemberRef table: a MemberRefParent coded token for the owning class, a string heap
 * index for the name and a blob heap index for the signature. The constructor records the widths
 * from three sources: the coded-index size over MemberRefParentToken's tables, the StringIndexSize
 * flag and the BlobIndexSize flag. LoadRows and SaveRows compute the same three values again from
 * the header, so those values must not change between load and save.
 */
using System.Data;
using System.IO;


/// <summary>
/// Represents the MemberRef table.
/// </summary>
public class MemberRefTable : MetadataTable
{
    public MemberRefTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.MemberRef, rowCount)
    {
        this.Columns.Add(new DataColumn("Class", typeof(MemberRefParentToken)));
        this.Columns.Add(new DataColumn("Name", typeof(uint)));
        this.Columns.Add(new DataColumn("Signature", typeof(uint)));
        uint classSize = header.GetCodedIndexSize(MemberRefParentToken.GetMemberRefParentTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        // For example, a 4-byte class token, 2-byte strings and 4-byte blobs give a 10-byte row.
        // No primary key is set, so identical rows are kept.
        this.ColumnWidths = new byte[] { (byte)classSize, (byte)(stringSize ? 4 : 2), (byte)(blobSize ? 4 : 2) };
    }
    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint classSize = header.GetCodedIndexSize(MemberRefParentToken.GetMemberRefParentTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // Class is read first, and its width decides where Name starts; a wrong size would
            // shift every field after it.
            row["Class"] = new MemberRefParentToken(classSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            row["Name"] = stringSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            // Both heap indexes are widened to uint, so the columns hold uint whatever their size
            // on disk.
            row["Signature"] = blobSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint classSize = header.GetCodedIndexSize(MemberRefParentToken.GetMemberRefParentTables());
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Fields are written in the order they were read: Class, Name, then Signature.
            WriteCodedIndex(bw, row["Class"], classSize);
            WriteIndex(bw, row["Name"], stringSize);
            WriteIndex(bw, row["Signature"], blobSize);
        }
    }
}
