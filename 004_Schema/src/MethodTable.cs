/*
 * Holds the Method table: a 4-byte RVA, 2-byte implementation flags, 2-byte attribute flags, a
 * string heap index for the name, a blob heap index for the signature and a ParamList row index.
 * The Name and Signature widths follow the StringIndexSize and BlobIndexSize flags. The ParamList
 * width is the row-index size the header reports for ElementType.U4, which also tags the ParamList
 * token. LoadRows and SaveRows compute all the widths again and handle the six fields in column
 * order.
 */
using System;
using System.Data;
using System.IO;

/// <summary>
/// Represents the Method table.
/// </summary>
public class MethodTable : MetadataTable
{
    public MethodTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.Method, rowCount)
    {
        this.Columns.Add(new DataColumn("RVA", typeof(uint)));
        this.Columns.Add(new DataColumn("ImplFlags", typeof(MetadataConstants.MethodImplAttributes)));
        this.Columns.Add(new DataColumn("Flags", typeof(MetadataConstants.MethodAttributes)));
        this.Columns.Add(new DataColumn("Name", typeof(uint)));
        this.Columns.Add(new DataColumn("Signature", typeof(uint)));
        DataColumn c = new DataColumn("ParamList", typeof(CodedToken));
        // ParamList is only added as a column; no primary key is set.
        Columns.Add(c);

        // The ParamList width comes from the row-index size for ElementType.U4, and LoadRows tags
        // its tokens with the same element type.
        uint paramIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.U4);
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        // For example, 2-byte strings, 4-byte blobs and a 2-byte ParamList give 4 + 2 + 2 + 2 + 4
        // + 2 = 16 bytes per row.
        this.ColumnWidths = new byte[] {
                              4,//RVA
                              2,//ImplFlags
                              2,//Flags
                              (byte)(stringSize ? 4:  2),//Name
                              (byte)(blobSize ? 4 : 2),//Signature
                              (byte)paramIndexSize};
    }

    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint paramIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.U4);
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            row["RVA"] = br.ReadUInt32();
            // Both flag fields are 16 bits and are cast to their enums, keeping bits that match no
            // named member; ImplFlags comes before Flags.
            row["ImplFlags"] = (MetadataConstants.MethodImplAttributes)br.ReadUInt16();
            row["Flags"] = (MetadataConstants.MethodAttributes)br.ReadUInt16();
            row["Name"] = stringSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            row["Signature"] = blobSize ? br.ReadUInt32() : (uint)br.ReadUInt16();
            // ParamList is wrapped as a token, so it can be written back with WriteCodedIndex at
            // paramIndexSize.
            row["ParamList"] = new CodedToken(MetadataConstants.ElementType.U4, paramIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(row);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }

    public override void SaveRows(BinaryWriter bw, MetadataTables header)
    {
        uint pos = (uint)bw.BaseStream.Position;
        base.SaveRows(bw, header);
        uint paramIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.U4);
        bool stringSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobSize = header.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Each value is unboxed as its column type, so a DBNull value in any column makes the
            // cast throw.
            bw.Write((uint)row["RVA"]);
            bw.Write((ushort)(MetadataConstants.MethodImplAttributes)row["ImplFlags"]);
            bw.Write((ushort)(MetadataConstants.MethodAttributes)row["Flags"]);
            WriteIndex(bw, row["Name"], stringSize);
            WriteIndex(bw, row["Signature"], blobSize);
            // ParamList is the last field, and its width must equal the one used in LoadRows for
            // rows to read back the same.
            WriteCodedIndex(bw, row["ParamList"], paramIndexSize);
        }
    }
}
