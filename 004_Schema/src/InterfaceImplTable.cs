/*
 * Holds the InterfaceImpl table: a TypeDef row index for the implementing class and a TypeDefOrRef
 * coded token for the interface. The class width is the TypeDef row-index size, and the interface
 * width is the coded-index size over TypeDefOrRefToken's tables. LoadRows and SaveRows compute
 * both again from the header and handle each row with Class first, then Interface.
 */
using System.Data;
using System.IO;


/// <summary>
/// Represents the InterfaceImpl table.
/// </summary>
public class InterfaceImplTable : MetadataTable
{
    public InterfaceImplTable(uint rowCount, MetadataTables header)
        : base(MetadataConstants.ElementType.InterfaceImpl, rowCount)
    {
        this.Columns.Add(new DataColumn("Class", typeof(CodedToken)));
        this.Columns.Add(new DataColumn("Interface", typeof(TypeDefOrRefToken)));
        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint tcoSize = header.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());

        // No primary key is set, so one class can list several interfaces. For example, a 2-byte
        // TypeDef index and a 4-byte coded token give a 6-byte row.
        this.ColumnWidths = new byte[] { (byte)typeIndexSize, (byte)tcoSize };
    }

    public override void LoadRows(BinaryReader br, MetadataTables header)
    {
        base.LoadRows(br, header);
        uint typeIndexSize = header.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint tcoSize = header.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        this.BeginLoadData();
        for (uint rId = 0; rId < this.ExpectedRowCount; rId++)
        {
            DataRow row = this.NewRow();
            // The class index is wrapped as a token tagged with TypeDef, so it can be written
            // through WriteCodedIndex like the interface.
            row["Class"] = new CodedToken(MetadataConstants.ElementType.TypeDef, typeIndexSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
            row["Interface"] = new TypeDefOrRefToken(tcoSize == 2 ? br.ReadUInt16() : br.ReadUInt32());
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
        uint tcoSize = header.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow row = this.Rows[i];
            // Both columns go through WriteCodedIndex, each at the width it was read with.
            WriteCodedIndex(bw, row["Class"], typeIndexSize);
            WriteCodedIndex(bw, row["Interface"], tcoSize);
        }
    }
}
