/*
 * Parses the fixed-layout structures of a PE image and its CLI metadata, and holds each metadata
 * table as a DataTable that can be read from and written back to a binary stream. Each header
 * class reads its fields from a BinaryReader in declaration order, so the caller must position the
 * reader at the start of each structure before constructing it. TableFactory picks the concrete
 * MetadataTable subclass for a table kind and passes it the row count and a MetadataTables object
 * that supplies heap-index flags and row and coded-index widths. Each table constructor records
 * per-column byte widths from those options. LoadRows reads ExpectedRowCount rows field by field
 * at those widths, and SaveRows writes the live rows back in the same column order. Reading,
 * writing and the width array must agree, or every later row and table in the stream is
 * misaligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;

/// <summary>
/// Holds the Windows-specific part of a PE optional header, read field by field in file order by
/// the constructor; only the data-directory count is exposed.
/// </summary>
public class ImageHeader 
{
    UInt32 imageBase;
    UInt32 sectionAlignment;
    UInt32 fileAlignment;
    UInt16 majorOperatingSystemVersion;
    UInt16 minorOperatingSystemVersion;
    UInt16 majorImageVersion;
    UInt16 minorImageVersion;
    UInt16 majorSubsystemVersion;
    UInt16 minorSubsystemVersion;
    UInt32 win32VersionValue;
    UInt32 sizeOfImage;
    UInt32 sizeOfHeaders;
    UInt32 checkSum;
    PeConstants.Subsystem subsystem;
    PeConstants.ImageFlags imageFlags;
    UInt32 sizeOfStackReserve;
    UInt32 sizeOfStackCommit;
    UInt32 sizeOfHeapReserve;
    UInt32 sizeOfHeapCommit;
    UInt32 loaderFlags;
    UInt32 numberOfRvaAndSizes;

    /// <summary>
    /// The reader must already be positioned at the first field read here. pe32Plus switches the
    /// four stack and heap fields to 8-byte reads, so passing the wrong flag shifts every field
    /// read after SizeOfStackReserve.
    /// </summary>
    public ImageHeader(BinaryReader reader, bool pe32Plus)
    {
        imageBase = reader.ReadUInt32();
        sectionAlignment = reader.ReadUInt32();
        fileAlignment = reader.ReadUInt32();
        majorOperatingSystemVersion = reader.ReadUInt16();
        minorOperatingSystemVersion = reader.ReadUInt16();
        majorImageVersion = reader.ReadUInt16();
        minorImageVersion = reader.ReadUInt16();
        majorSubsystemVersion = reader.ReadUInt16();
        minorSubsystemVersion = reader.ReadUInt16();
        win32VersionValue = reader.ReadUInt32();
        sizeOfImage = reader.ReadUInt32();
        sizeOfHeaders = reader.ReadUInt32();
        checkSum = reader.ReadUInt32();
        subsystem = (PeConstants.Subsystem)reader.ReadUInt16();
        imageFlags = (PeConstants.ImageFlags)reader.ReadUInt16();
        // In PE32+ mode each stack or heap value is read as 8 bytes and cast to UInt32. Under the
        // default unchecked context this keeps only the low 32 bits, so 0x1_0010_0000 is stored as
        // 0x0010_0000.
        sizeOfStackReserve = pe32Plus ? (UInt32)reader.ReadUInt64() : reader.ReadUInt32();
        sizeOfStackCommit = pe32Plus ? (UInt32)reader.ReadUInt64() : reader.ReadUInt32();
        sizeOfHeapReserve = pe32Plus ? (UInt32)reader.ReadUInt64() : reader.ReadUInt32();
        sizeOfHeapCommit = pe32Plus ? (UInt32)reader.ReadUInt64() : reader.ReadUInt32();
        loaderFlags = reader.ReadUInt32();
        // After this read the reader sits just past the count, which is where the data-directory
        // entries begin in a PE optional header.
        numberOfRvaAndSizes = reader.ReadUInt32();
    }
    /// <summary>
    /// Returns the count exactly as it was read; it is not checked against any limit here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public UInt32 NumberOfRvaAndSizes()
    {
        return numberOfRvaAndSizes;
    }
}


/// <summary>
/// An RVA/size pair that consumes exactly 8 bytes from the reader; ClrHeader builds several of
/// these back to back and relies on that fixed size.
/// </summary>
public class DataDirectory 
{
    UInt32 VirtualAddress;
    UInt32 DirectorySize;

    
    public DataDirectory(BinaryReader reader)
    {
        this.VirtualAddress = reader.ReadUInt32();
        this.DirectorySize = reader.ReadUInt32();
    }
    /// <summary>
    /// Returns the raw RVA; a SectionHeader's RvaToFileOffset can turn it into a position in the
    /// file.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public UInt32 Start()
    {
        return this.VirtualAddress;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public UInt32 Size() 
    {
        return this.DirectorySize;
    }
}


/// <summary>
/// One section table entry: 8 name characters, then 4-byte and 2-byte fields in file order. With a
/// single-byte reader encoding the entry spans 40 bytes.
/// </summary>
public class SectionHeader 
{
    string Name;
    UInt32 VirtualSize;
    UInt32 VirtualAddress;
    UInt32 SizeOfRawData;
    UInt32 PointerToRawData;
    UInt32 PointerToRelocations;
    UInt32 PointerToLinenumbers;
    UInt16 NumberOfRelocations;
    UInt16 NumberOfLinenumbers;
    PeConstants.MetadataFlags Characteristics;

    public SectionHeader(BinaryReader reader)
    {
        // ReadChars decodes with the reader's encoding and keeps any NUL padding, so a short name
        // such as ".text" ends with three '\0' characters in Name.
        Name = new string(reader.ReadChars(8));
        VirtualSize = reader.ReadUInt32();
        VirtualAddress = reader.ReadUInt32();
        SizeOfRawData = reader.ReadUInt32();
        PointerToRawData = reader.ReadUInt32();
        PointerToRelocations = reader.ReadUInt32();
        PointerToLinenumbers = reader.ReadUInt32();
        NumberOfRelocations = reader.ReadUInt16();
        NumberOfLinenumbers = reader.ReadUInt16();
        Characteristics = (PeConstants.MetadataFlags)reader.ReadUInt32();
    }

    /// <summary>
    /// Maps an RVA inside this section's raw data to a file offset. With VirtualAddress 0x2000,
    /// PointerToRawData 0x400 and SizeOfRawData 0x1000, RVA 0x2050 gives 0x400 + 0x50 = 0x450. The
    /// upper bound uses SizeOfRawData, not VirtualSize.
    /// </summary>
    public UInt32 RvaToFileOffset(UInt32 rva)
    {
        if (rva >= VirtualAddress && rva < VirtualAddress + SizeOfRawData)
        {
            return PointerToRawData + (rva - VirtualAddress);
        }
        // 0 means the RVA falls outside this section's raw data, and callers cannot tell it apart
        // from a hit at file offset 0.
        return 0U;
    }


}


/// <summary>
/// The CLI header, read from its first field. It holds size, runtime version, data directories and
/// two 32-bit fields in file order, and only the metadata directory is exposed.
/// </summary>
public class ClrHeader
{
    UInt32 HeaderSize;
    UInt16 MajorRuntimeVersion;
    UInt16 MinorRuntimeVersion;
    DataDirectory MetaDataDirectory;
    UInt32 Flags;
    UInt32 EntryPointToken;
    DataDirectory Resources;
    DataDirectory StrongNameSignature;
    DataDirectory CodeManagerTable;
    DataDirectory VTableFixups;
    DataDirectory ExportAddressTableJumps;
    DataDirectory ManagedNativeHeader;

    public ClrHeader(BinaryReader reader)
    {
        HeaderSize = reader.ReadUInt32();
        MajorRuntimeVersion = reader.ReadUInt16();
        MinorRuntimeVersion = reader.ReadUInt16();
        // Each DataDirectory constructor consumes 8 bytes, so the order of these calls must match
        // the on-disk layout exactly.
        MetaDataDirectory = new DataDirectory(reader);
        Flags = reader.ReadUInt32();
        EntryPointToken = reader.ReadUInt32();
        Resources = new DataDirectory(reader);
        StrongNameSignature = new DataDirectory(reader);
        CodeManagerTable = new DataDirectory(reader);
        VTableFixups = new DataDirectory(reader);
        ExportAddressTableJumps = new DataDirectory(reader);
        ManagedNativeHeader = new DataDirectory(reader);
    }

    /// <summary>
    /// The returned directory's RVA locates the metadata; convert it with a SectionHeader before
    /// seeking a stream to it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public DataDirectory MetaData()
    {
        return this.MetaDataDirectory;
    }
}


/// <summary>
/// Maps a table kind to a new, empty MetadataTable subclass with its columns and widths set up;
/// rows are filled in later by LoadRows.
/// </summary>
public sealed class TableFactory 
{
    /// <summary>
    /// Labels are matched by enum value, so Void produces a ModuleTable and U4 a ParamTable;
    /// changing a label changes which table gets built. Kinds without a class here, and anything
    /// unlisted, return null, so callers must check for null before calling LoadRows.
    /// </summary>
    public static MetadataTable CreateTable(MetadataConstants.ElementType tab, UInt32 rows, MetadataTables tables)
    {
        switch (tab)
        {
            case MetadataConstants.ElementType.Void: return new ModuleTable(rows, tables);
            case MetadataConstants.ElementType.TypeRef: return new TypeRefTable(rows, tables);
            case MetadataConstants.ElementType.TypeDef: return new TypeDefTable(rows, tables);
            case MetadataConstants.ElementType.FieldPtr: return null;
            case MetadataConstants.ElementType.Field: return new FieldTable(rows, tables);
            case MetadataConstants.ElementType.MethodPtr: return null;
            case MetadataConstants.ElementType.MethodDef: return new MethodTable(rows, tables);
            case MetadataConstants.ElementType.ParamPtr: return null;
            case MetadataConstants.ElementType.U4: return new ParamTable(rows, tables);
            case MetadataConstants.ElementType.InterfaceImpl: return new InterfaceImplTable(rows, tables);
            case MetadataConstants.ElementType.MemberRef: return new MemberRefTable(rows, tables);
            case MetadataConstants.ElementType.R4: return new ConstantTable(rows, tables);
            case MetadataConstants.ElementType.CustomAttribute: return new CustomAttributeTable(rows, tables);
            case MetadataConstants.ElementType.FieldMarshal: return new FieldMarshalTable(rows, tables);
            case MetadataConstants.ElementType.DeclSecurity: return new DeclSecurityTable(rows, tables);
            case MetadataConstants.ElementType.ClassLayout: return new ClassLayoutTable(rows, tables);
            case MetadataConstants.ElementType.FieldLayout: return new FieldLayoutTable(rows, tables);
            case MetadataConstants.ElementType.StandAloneSig: return new StandAloneSigTable(rows, tables);
            case MetadataConstants.ElementType.EventMap: return new EventMapTable(rows, tables);
            case MetadataConstants.ElementType.EventPtr: return null;
            case MetadataConstants.ElementType.Event: return new EventTable(rows, tables);
            case MetadataConstants.ElementType.PropertyMap: return new PropertyMapTable(rows, tables);
            case MetadataConstants.ElementType.PropertyPtr: return null;
            case MetadataConstants.ElementType.Property: return new PropertyTable(rows, tables);
            case MetadataConstants.ElementType.MethodSemantics: return new MethodSemanticsTable(rows, tables);
            case MetadataConstants.ElementType.MethodImpl: return new MethodImplTable(rows, tables);
            case MetadataConstants.ElementType.SzArray: return new ModuleRefTable(rows, tables);
            case MetadataConstants.ElementType.TypeSpec: return new TypeSpecTable(rows, tables);
            case MetadataConstants.ElementType.ImplMap: return new ImplMapTable(rows, tables);
            case MetadataConstants.ElementType.FieldRVA: return new FieldRvaTable(rows, tables);
            case MetadataConstants.ElementType.EncLog: return null;
            case MetadataConstants.ElementType.EncMap: return null;
            case MetadataConstants.ElementType.Assembly: return new AssemblyTable(rows, tables);
            case MetadataConstants.ElementType.AssemblyProcessor: return null;
            case MetadataConstants.ElementType.Ptr2: return null;
            case MetadataConstants.ElementType.AssemblyRef: return new AssemblyRefTable(rows, tables);
            case MetadataConstants.ElementType.AssemblyRefProcessor: return null;
            case MetadataConstants.ElementType.Reserved3: return null;
            case MetadataConstants.ElementType.File: return new FileTable(rows, tables);
            case MetadataConstants.ElementType.ExportedType: return new ExportedTypeTable(rows, tables);
            case MetadataConstants.ElementType.ManifestResource: return new ManifestResourceTable(rows, tables);
            case MetadataConstants.ElementType.Reserved7: return new NestedClassTable(rows, tables);
            case MetadataConstants.ElementType.GenericParam: return new GenericParamTable(rows, tables);
            case MetadataConstants.ElementType.MethodSpec: return new MethodSpecTable(rows, tables);
            case MetadataConstants.ElementType.GenericParamConstraint: return new GenericParamConstraintTable(rows, tables);
            default: return null;
        }
    }
}


/// <summary>
/// Base for every metadata table: a DataTable named after the table kind. It has one DataColumn per
/// metadata column and a parallel ColumnWidths array that holds each column's on-disk byte width.
/// </summary>
public abstract class MetadataTable : DataTable
{
    private readonly MetadataConstants.ElementType tableType;
    /// <summary>
    /// The row count given at construction. LoadRows reads exactly this many rows, while SaveRows
    /// writes whatever Rows currently holds.
    /// </summary>
    protected readonly UInt32 ExpectedRowCount;
    /// <summary>
    /// Set by each subclass constructor, one byte per column in column order; while it is null,
    /// Size() reports 0 and both byte-size properties are 0.
    /// </summary>
    protected byte[] ColumnWidths;

	/// <summary>
	/// The DataTable name is the enum's ToString(), so two tables of the same kind get the same
	/// name.
	/// </summary>
	public MetadataTable(MetadataConstants.ElementType tableType, UInt32 rows) : base(tableType.ToString())
	{
        this.tableType = tableType;
        this.ExpectedRowCount = rows;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public MetadataConstants.ElementType TableKind
    {
        get { return this.tableType; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public UInt32 RowCount
    {
        get { return this.ExpectedRowCount; }
    }


    /// <summary>
    /// Counts the rows currently in the DataTable, which can differ from RowCount after rows are
    /// added or removed. Rows marked Deleted but not yet accepted still count.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public UInt32 LiveRowCount
    {
        get { return (UInt32)this.Rows.Count; }
    }
    /// <summary>
    /// Row count times per-row width. For example, 3 Assembly rows with both heap flags clear give
    /// 3 * 22 = 66 bytes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public UInt32 ExpectedByteSize
    {
        get { return this.ExpectedRowCount * this.Size(); }
    }

    /// <summary>
    /// Uses the widths fixed at construction, so it matches SaveRows output only when SaveRows gets
    /// the same size options the constructor got.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public UInt32 LiveByteSize
    {
        get { return (UInt32)this.Rows.Count * this.Size(); }
    }

	/// <summary>
	/// Only presizes the table. Overrides call it first and then read from the reader's current
	/// position, which must be the start of this table's rows.
	/// </summary>
	public virtual void LoadRows(BinaryReader br, MetadataTables flags)
	{
        // Reserving space for the expected rows up front avoids regrowing storage while rows are
        // added one by one.
        this.MinimumCapacity = (Int32)this.ExpectedRowCount;
	}

    /// <summary>
    /// Writes nothing; overrides call it and then emit their rows themselves.
    /// </summary>
    public virtual void SaveRows(BinaryWriter bw, MetadataTables flags)
    {
    }
    
    /// <summary>
    /// Sums ColumnWidths to get the bytes per row; widths {2, 4, 2} give 8.
    /// </summary>
    private UInt32 Size()
    {
        if (this.ColumnWidths == null)
        {
            return 0U;
        }
        uint size = 0U;
        byte[] array = this.ColumnWidths;
        for (Int32 i = 0; i < array.Length; i++)
        {
            byte by = array[i];
            size += (UInt32)by;
        }
        return size;
    }

    /// <summary>
    /// Writes a heap index as 4 or 2 bytes. The 4-byte path unboxes, so colValue must be a boxed
    /// UInt32, which the UInt32 columns hold. The 2-byte path uses Convert.ToUInt16, which throws
    /// OverflowException above 65535 instead of truncating. A DBNull field fails on either path.
    /// </summary>
    protected void WriteIndex(BinaryWriter bw, object colValue, bool is4byteIndex) 
    {
        colValue.GetType();

        if (is4byteIndex)
        {
            bw.Write((uint)colValue);
        }
        else 
        {
            bw.Write(Convert.ToUInt16(colValue));
        }
    }
    
    /// <summary>
    /// Writes a token column as its Encode() value at width 4 or 2. value must be a CodedToken or
    /// derive from it, or token is null. Any other width writes nothing, so every width passed here
    /// must be 2 or 4.
    /// </summary>
    protected void WriteCodedIndex(BinaryWriter bw, object value, UInt32 by)
    {
        CodedToken token = value as CodedToken;
        if (by == 4U)
        {
            bw.Write(token.Encode());
            return;
        }
        if (by == 2U)  
        {
            // Convert.ToUInt16 range-checks the encoded value, so a value above 65535 throws
            // OverflowException.
            bw.Write(System.Convert.ToUInt16(token.Encode()));
        }
    }
}


/// <summary>
/// Nine columns: a hash algorithm, four UInt16 version parts, 4-byte flags, one blob-heap index and
/// two string-heap indexes.
/// </summary>
public class AssemblyTable : MetadataTable
{
    public AssemblyTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.Assembly, rows)
    {
        this.Columns.Add(new DataColumn("HashAlgId", typeof(MetadataConstants.AssemblyHashAlgorithm)));
        this.Columns.Add(new DataColumn("MajorVersion", typeof (UInt16)));
        this.Columns.Add(new DataColumn("MinorVersion", typeof (UInt16)));
        this.Columns.Add(new DataColumn("BuildNumber", typeof (UInt16)));
        this.Columns.Add(new DataColumn("Revision", typeof (UInt16)));
        this.Columns.Add(new DataColumn("Flags", typeof (MetadataConstants.AssemblyFlags)));
        this.Columns.Add(new DataColumn("PublicKey", typeof (UInt32)));
        this.Columns.Add(new DataColumn("Name", typeof (UInt32)));
        this.Columns.Add(new DataColumn("Culture", typeof (UInt32)));

        // Each set heap flag means 4-byte indexes into that heap; a clear flag means 2-byte
        // indexes.
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        byte[] _siz= new byte[]
		{
            4,
            2,
            2,
            2,
            2,
            4,
            0,
            0,
            0
		};
        // Only the three index widths vary. Both flags set gives 4+2+2+2+2+4+4+4+4 = 28 bytes per
        // row, and both clear gives 22.
        _siz[6] = (blobIndex ? (byte)4 : (byte)2);
        _siz[7] = (stringIndex ? (byte)4 : (byte)2);
        _siz[8] = (stringIndex ? (byte)4 : (byte)2);
        this.ColumnWidths = _siz;
    }
    /// <summary>
    /// Reads ExpectedRowCount rows of fixed layout from the current position. The flags must be the
    /// same ones the constructor saw, or ColumnWidths no longer describes what was read.
    /// </summary>
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        bool blobIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        bool stringIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        // BeginLoadData suspends notifications, index maintenance and constraint checks during the
        // bulk add, and EndLoadData turns them back on.
        this.BeginLoadData();
        for (uint rId = 0U; rId < ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            // ReadInt32 followed by the enum cast keeps the raw 32-bit value even when it matches
            // no named member.
            dataRow["HashAlgId"] = (MetadataConstants.AssemblyHashAlgorithm)br.ReadInt32();
            dataRow["MajorVersion"] = br.ReadUInt16();
            dataRow["MinorVersion"] = br.ReadUInt16();
            dataRow["BuildNumber"] = br.ReadUInt16();
            dataRow["Revision"] = br.ReadUInt16();
            dataRow["Flags"] = (MetadataConstants.AssemblyFlags)br.ReadInt32();
            // The conditional mixes UInt32 and UInt16, so both branches yield a UInt32 and the
            // column always holds a boxed UInt32, which WriteIndex later unboxes.
            dataRow["PublicKey"] = (blobIndex ? br.ReadUInt32() : br.ReadUInt16());
            dataRow["Name"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            dataRow["Culture"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        // AcceptChanges marks every loaded row Unchanged, so later edits are tracked as Modified,
        // Added or Deleted relative to the file contents.
        this.AcceptChanges();
    }
    
    /// <summary>
    /// Writes every row in Rows order, with index widths taken from opts. Every column must hold a
    /// value, because the casts below fail on DBNull.
    /// </summary>
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            // Unboxes to the enum, then casts through int to uint, which writes the same 32 bits
            // that LoadRows read.
            bw.Write((uint)((int)((MetadataConstants.AssemblyHashAlgorithm)dataRow["HashAlgId"])));
            bw.Write((ushort)dataRow["MajorVersion"]);
            bw.Write((ushort)dataRow["MinorVersion"]);
            bw.Write((ushort)dataRow["BuildNumber"]);
            bw.Write((ushort)dataRow["Revision"]);
            bw.Write((uint)((int)((MetadataConstants.AssemblyFlags)dataRow["Flags"])));
            this.WriteIndex(bw, dataRow["PublicKey"], blobIndex);
            this.WriteIndex(bw, dataRow["Name"], stringIndex);
            this.WriteIndex(bw, dataRow["Culture"], stringIndex);
        }
    }
}

/// <summary>
/// The same layout as the Assembly table without the hash algorithm column, plus a trailing blob
/// index for HashValue.
/// </summary>
public class AssemblyRefTable : MetadataTable
{
    public AssemblyRefTable(UInt32 rows, MetadataTables opts) : base(MetadataConstants.ElementType.AssemblyRef, rows)
    {
        this.Columns.Add(new DataColumn("MajorVersion", typeof (UInt16)));
        this.Columns.Add(new DataColumn("MinorVersion", typeof (UInt16)));
        this.Columns.Add(new DataColumn("BuildNumber", typeof (UInt16)));
        this.Columns.Add(new DataColumn("Revision", typeof (UInt16)));
        this.Columns.Add(new DataColumn("Flags", typeof (MetadataConstants.AssemblyFlags)));
        this.Columns.Add(new DataColumn("PublicKey", typeof (UInt32)));
        this.Columns.Add(new DataColumn("Name", typeof (UInt32)));
        this.Columns.Add(new DataColumn("Culture", typeof (UInt32)));
        this.Columns.Add(new DataColumn("HashValue", typeof (UInt32)));

        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        byte[] _siz= new byte[]
		{
            2,
            2,
            2,
            2,
            4,
            0,
            0,
            0,
            0
		};
        // The four version parts and the flags are fixed at 12 bytes. The four indexes add 8 when
        // both heaps are small, for 20 bytes per row, or 16 when both are large, for 28.
        _siz[5] = (blobIndex ? (byte)4 : (byte)2);
        _siz[6] = (stringIndex ? (byte)4 : (byte)2);
        _siz[7] = (stringIndex ? (byte)4 : (byte)2);
        _siz[8] = (blobIndex ? (byte)4 : (byte)2);
        this.ColumnWidths = _siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        bool blobIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        bool stringIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        this.BeginLoadData();
        for (uint rId = 0U; rId < ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            dataRow["MajorVersion"] = br.ReadUInt16();
            dataRow["MinorVersion"] = br.ReadUInt16();
            dataRow["BuildNumber"] = br.ReadUInt16();
            dataRow["Revision"] = br.ReadUInt16();
            dataRow["Flags"] = (MetadataConstants.AssemblyFlags)br.ReadInt32();
            dataRow["PublicKey"] = (blobIndex ? br.ReadUInt32() : br.ReadUInt16());
            dataRow["Name"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            dataRow["Culture"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            // HashValue follows the blob-heap flag, matching _siz[8].
            dataRow["HashValue"] = (blobIndex ? br.ReadUInt32() : br.ReadUInt16());
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            bw.Write((ushort)dataRow["MajorVersion"]);
            bw.Write((ushort)dataRow["MinorVersion"]);
            bw.Write((ushort)dataRow["BuildNumber"]);
            bw.Write((ushort)dataRow["Revision"]);
            bw.Write((uint)((int)((MetadataConstants.AssemblyFlags)dataRow["Flags"])));
            this.WriteIndex(bw, dataRow["PublicKey"], blobIndex);
            this.WriteIndex(bw, dataRow["Name"], stringIndex);
            this.WriteIndex(bw, dataRow["Culture"], stringIndex);
            // Written last, in the same column order that LoadRows reads.
            this.WriteIndex(bw, dataRow["HashValue"], blobIndex);
        }
    }
}

/// <summary>
/// Rows hold a packing size, a class size and the owning TypeDef, with Parent as the primary key.
/// </summary>
public class ClassLayoutTable : MetadataTable
{
    public ClassLayoutTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.ClassLayout, rows)
    {
        this.Columns.Add(new DataColumn("PackingSize", typeof (UInt16)));
        this.Columns.Add(new DataColumn("ClassSize", typeof (uint)));
        DataColumn dataColumn = new DataColumn("Parent", typeof (CodedToken));
        this.Columns.Add(dataColumn);
        DataColumn[] key = new DataColumn[]
		{
			dataColumn
		};
        // With a primary key on Parent, the table rejects two rows whose Parent values it treats
        // as equal. During LoadRows that check runs at EndLoadData, which then throws
        // ConstraintException.
        this.PrimaryKey = key;
        // GetRowIndexSize gives the byte width of a plain row index into the TypeDef table, not a
        // coded index.
        UInt32 num = opts.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        byte[] siz = new byte[]
        {
            2,
            4,
            (byte) num
        };
        this.ColumnWidths = siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        uint typeDefIndexSize = flags.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        this.BeginLoadData();
        for (uint rId = 0U; rId < this.ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            dataRow["PackingSize"] = br.ReadUInt16();
            dataRow["ClassSize"] = br.ReadUInt32();
            // Any width other than 2 reads 4 bytes. The raw row number is wrapped in a CodedToken
            // tagged TypeDef, and SaveRows writes it back through WriteCodedIndex.
            dataRow["Parent"] = new CodedToken(MetadataConstants.ElementType.TypeDef, ((typeDefIndexSize == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        uint typeDefIndexSize = opts.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            bw.Write((ushort)dataRow["PackingSize"]);
            bw.Write((uint)dataRow["ClassSize"]);
            // Written from the token's Encode() value at the TypeDef row-index width.
            this.WriteCodedIndex(bw, dataRow["Parent"], typeDefIndexSize);
        }
    }
}



/// <summary>
/// Rows hold a 2-byte element code, the owning HasConstantToken as primary key, and a blob index
/// for the value.
/// </summary>
public class ConstantTable : MetadataTable
{
    /// <summary>
    /// Built under ElementType.R4, which is also the label TableFactory maps to this class.
    /// </summary>
    public ConstantTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.R4, rows)
    {
        this.Columns.Add(new DataColumn("ElementType", typeof (MetadataConstants.ElementCode)));
        DataColumn dataColumn = new DataColumn("Parent", typeof (HasConstantToken));
        this.Columns.Add(dataColumn);
        this.Columns.Add(new DataColumn("Value", typeof (UInt32)));
        DataColumn[] key = new DataColumn[]
		{
			dataColumn
		};
        this.PrimaryKey = key;
        // GetCodedIndexSize receives the whole set of tables this coded index can point to, so the
        // width is computed from that set rather than from one table.
        uint hasConstantIndexSize = opts.GetCodedIndexSize(HasConstantToken.GetHasConstantTables());
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        byte[] _siz= new byte[]
        {
            2,
            (byte) hasConstantIndexSize,
            (blobIndex ? (byte)4 : (byte)2)
        };
        this.ColumnWidths = _siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        uint by = flags.GetCodedIndexSize(HasConstantToken.GetHasConstantTables());
        bool blobIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        this.BeginLoadData();
        for (uint rId = 0U; rId < this.ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            // The element code takes 2 bytes, matching ColumnWidths[0].
            dataRow["ElementType"] = (MetadataConstants.ElementCode)br.ReadUInt16();
            dataRow["Parent"] = new HasConstantToken(((by == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            dataRow["Value"] = (blobIndex ? br.ReadUInt32() : br.ReadUInt16());
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        uint hasConstantIndexSize = opts.GetCodedIndexSize(HasConstantToken.GetHasConstantTables());
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            // Cast through int to ushort so the enum goes out as the same 2 bytes that LoadRows
            // read.
            bw.Write((ushort)((int)((MetadataConstants.ElementCode)dataRow["ElementType"])));
            this.WriteCodedIndex(bw, dataRow["Parent"], hasConstantIndexSize);
            this.WriteIndex(bw, dataRow["Value"], blobIndex);
        }
    }
}

/// <summary>
/// Orders DataRows by the row number of their Parent token and breaks ties by the full encoded
/// token; CustomAttributeTable sorts its rows with it before writing.
/// </summary>
internal class CustomAttributeComparer : IComparer
{
    /// <summary>
    /// For example, parents with rid 1 and rid 3 put rid 1 first, and two parents with rid 2 fall
    /// back to comparing Encode() values. Both rows must hold a HasCustomAttributeToken in Parent.
    /// </summary>
    public int Compare(object left, object right)
    {
        // The as casts yield null for arguments that are not DataRows, which sends them to the
        // else branch.
        DataRow dataRow = left as DataRow;
        DataRow dataRow2 = right as DataRow;
        if (dataRow != null && dataRow2 != null)
        {
            HasCustomAttributeToken parent = dataRow["Parent"] as HasCustomAttributeToken;
            HasCustomAttributeToken parent2 = dataRow2["Parent"] as HasCustomAttributeToken;
            if (parent.GetRid() > parent2.GetRid())
            {
                return 1;
            }
            if (parent2.GetRid() > parent.GetRid())
            {
                return -1;
            }
            // Same rid: comparing Encode() values separates parents that share a row number but
            // differ otherwise.
            return parent.Encode().CompareTo(parent2.Encode());
        }
        else
        {
            // When the two are not both DataRows, a row sorts after a non-row (1); every other
            // case returns -1.
            if (dataRow != null)
            {
                if (dataRow2 != null)
                {
                    return 0;
                }
                return 1;
            }
            return -1;
        }
    }
}

/// <summary>
/// Rows hold Parent and Type coded tokens plus a blob index for the value; SaveRows writes them
/// sorted by Parent.
/// </summary>
public class CustomAttributeTable : MetadataTable
{
    public CustomAttributeTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.CustomAttribute, rows)
    {
        DataColumn dataColumn = new DataColumn("Parent", typeof (HasCustomAttributeToken));
        this.Columns.Add(dataColumn);
        this.Columns.Add(new DataColumn("Type", typeof (CustomAttributeTypeToken)));
        this.Columns.Add(new DataColumn("Value", typeof (UInt32)));
        uint hasCustomAttributeIndexSize = opts.GetCodedIndexSize(HasCustomAttributeToken.GetHasCustomAttributeTables());
        uint customAttributeTypeIndexSize = opts.GetCodedIndexSize(CustomAttributeTypeToken.GetCustomAttributeTypeTables());
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        byte[] _siz= new byte[]
        {
            (byte) hasCustomAttributeIndexSize,
            (byte) customAttributeTypeIndexSize,
            (blobIndex ? (byte)4 : (byte)2)
        };
        this.ColumnWidths = _siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        uint by = flags.GetCodedIndexSize(HasCustomAttributeToken.GetHasCustomAttributeTables());
        uint customAttributeTypeIndexSize = flags.GetCodedIndexSize(CustomAttributeTypeToken.GetCustomAttributeTypeTables());
        bool blobIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        this.BeginLoadData();
        for (uint rId = 0U; rId < this.ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            // Rows are loaded in file order; only SaveRows changes the order, and only in its
            // output.
            dataRow["Parent"] = new HasCustomAttributeToken(((by == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            dataRow["Type"] = new CustomAttributeTypeToken(((customAttributeTypeIndexSize == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            dataRow["Value"] = (blobIndex ? br.ReadUInt32() : br.ReadUInt16());
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        uint hasCustomAttributeIndexSize = opts.GetCodedIndexSize(HasCustomAttributeToken.GetHasCustomAttributeTables());
        uint customAttributeTypeIndexSize = opts.GetCodedIndexSize(CustomAttributeTypeToken.GetCustomAttributeTypeTables());
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        // The sorted rows go into a separate list, so the DataTable's own row order stays as
        // loaded.
        ArrayList arrayList = new ArrayList(this.Rows.Count);
        // Enumerable.OrderBy is a stable sort, so rows the comparer calls equal keep their
        // relative Rows order in the output.
        arrayList.AddRange(this.Rows.Cast<DataRow>().OrderBy(row => row, Comparer<DataRow>.Create(new CustomAttributeComparer().Compare)).ToArray());
        foreach (DataRow dataRow in arrayList)
        {
            this.WriteCodedIndex(bw, dataRow["Parent"], hasCustomAttributeIndexSize);
            this.WriteCodedIndex(bw, dataRow["Type"], customAttributeTypeIndexSize);
            this.WriteIndex(bw, dataRow["Value"], blobIndex);
        }
    }
}

/// <summary>
/// Rows hold a 2-byte action, the HasDeclSecurity coded parent and a blob index for the permission
/// set.
/// </summary>
public class DeclSecurityTable : MetadataTable
{
    public DeclSecurityTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.DeclSecurity, rows)
    {
        this.Columns.Add(new DataColumn("Action", typeof (UInt16)));
        DataColumn dataColumn = new DataColumn("Parent", typeof (HasDeclSecurityToken));
        this.Columns.Add(dataColumn);
        this.Columns.Add(new DataColumn("PermissionSet", typeof (UInt32)));
        uint hasDeclSecurityIndexSize = opts.GetCodedIndexSize(HasDeclSecurityToken.GetHasDeclSecurityTables());
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        byte[] _siz= new byte[]
        {
            2,
            (byte) hasDeclSecurityIndexSize,
            (blobIndex ? (byte)4 : (byte)2)
        };
        this.ColumnWidths = _siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        uint hasDeclSecurityIndexSize = flags.GetCodedIndexSize(HasDeclSecurityToken.GetHasDeclSecurityTables());
        bool blobIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        this.BeginLoadData();
        for (uint rId = 0U; rId < this.ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            dataRow["Action"] = br.ReadUInt16();
            // The coded width comes from the set of tables HasDeclSecurity can reference; any
            // width other than 2 reads 4 bytes.
            dataRow["Parent"] = new HasDeclSecurityToken(((hasDeclSecurityIndexSize == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            dataRow["PermissionSet"] = (blobIndex ? br.ReadUInt32() : br.ReadUInt16());
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        uint hasDeclSecurityIndexSize = opts.GetCodedIndexSize(HasDeclSecurityToken.GetHasDeclSecurityTables());
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        // Rows are written in their current Rows order; unlike CustomAttribute, no sort is
        // applied.
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            bw.Write((ushort)dataRow["Action"]);
            this.WriteCodedIndex(bw, dataRow["Parent"], hasDeclSecurityIndexSize);
            this.WriteIndex(bw, dataRow["PermissionSet"], blobIndex);
        }
    }
}

/// <summary>
/// Pairs a TypeDef row index (Parent, the primary key) with an Event row index (EventList), both
/// wrapped as CodedTokens.
/// </summary>
public class EventMapTable : MetadataTable
{
    public EventMapTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.EventMap, rows)
    {
        DataColumn dataColumn = new DataColumn("Parent", typeof (CodedToken));
        this.Columns.Add(dataColumn);
        this.Columns.Add(new DataColumn("EventList", typeof (CodedToken)));
        DataColumn[] key = new DataColumn[]
		{
			dataColumn
		};
        this.PrimaryKey = key;
        // Each column width is the row-index width of the table it points into, so a row is 2 + 2
        // = 4 bytes when both tables use 2-byte indexes.
        uint typeDefIndexSize = opts.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint eventIndexSize = opts.GetRowIndexSize(MetadataConstants.ElementType.Event);
        byte[] _siz= new byte[]
        {
            (byte) typeDefIndexSize,
            (byte) eventIndexSize
        };
        this.ColumnWidths = _siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        uint typeDefIndexSize = flags.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint eventIndexSize = flags.GetRowIndexSize(MetadataConstants.ElementType.Event);
        this.BeginLoadData();
        for (uint rId = 0U; rId < this.ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            dataRow["Parent"] = new CodedToken(MetadataConstants.ElementType.TypeDef, ((typeDefIndexSize == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            // EventList is read at the Event table's width, not TypeDef's.
            dataRow["EventList"] = new CodedToken(MetadataConstants.ElementType.Event, ((eventIndexSize == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        uint typeDefIndexSize = opts.GetRowIndexSize(MetadataConstants.ElementType.TypeDef);
        uint eventIndexSize = opts.GetRowIndexSize(MetadataConstants.ElementType.Event);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            this.WriteCodedIndex(bw, dataRow["Parent"], typeDefIndexSize);
            this.WriteCodedIndex(bw, dataRow["EventList"], eventIndexSize);
        }
    }
}



/// <summary>
/// Rows hold 2-byte flags, a string-heap name and a TypeDefOrRef coded token for the event type.
/// </summary>
public class EventTable : MetadataTable
{
    public EventTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.Event, rows)
    {
        this.Columns.Add(new DataColumn("EventFlags", typeof (MetadataConstants.EventAttributes)));
        this.Columns.Add(new DataColumn("Name", typeof (UInt32)));
        DataColumn dataColumn = new DataColumn("EventType", typeof (TypeDefOrRefToken));
        this.Columns.Add(dataColumn);

        uint typeDefOrRefIndexSize = opts.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        bool strings = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        byte[] _siz= new byte[]
        {
            2,
            (strings ? (byte)4 : (byte)2),
            (byte) typeDefOrRefIndexSize
        };
        this.ColumnWidths = _siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        // stridx holds the TypeDefOrRef coded-index width, not a string-heap width; the string
        // width comes from stringIndex.
        uint stridx = flags.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        bool stringIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);

        this.BeginLoadData();
        for (uint rId = 0U; rId < this.ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            dataRow["EventFlags"] = (MetadataConstants.EventAttributes)br.ReadUInt16();
            dataRow["Name"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            // A width of 2 reads a UInt16 and any other width a UInt32, as in the other tables.
            dataRow["EventType"] = new TypeDefOrRefToken((stridx == 2U) ? br.ReadUInt16() : br.ReadUInt32());
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        uint referenceIndex = opts.GetCodedIndexSize(TypeDefOrRefToken.GetTypeDefOrRefTables());
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            // Flags go out as 2 bytes to match the ReadUInt16 in LoadRows.
            bw.Write((ushort)((int)((MetadataConstants.EventAttributes)dataRow["EventFlags"])));
            this.WriteIndex(bw, dataRow["Name"], stringIndex);
            this.WriteCodedIndex(bw, dataRow["EventType"], referenceIndex);
        }
    }
}

/// <summary>
/// Rows hold 4-byte flags, a 4-byte TypeDef id, two string-heap indexes and an Implementation coded
/// token.
/// </summary>
public class ExportedTypeTable : MetadataTable
{
    public ExportedTypeTable(uint rows, MetadataTables sizeOpts) : base(MetadataConstants.ElementType.ExportedType, rows)
    {
        this.Columns.Add(new DataColumn("Flags", typeof (MetadataConstants.TypeFlags)));
        this.Columns.Add(new DataColumn("TypeDefId", typeof (CodedToken)));
        this.Columns.Add(new DataColumn("TypeName", typeof (UInt32)));
        this.Columns.Add(new DataColumn("TypeNamespace", typeof (UInt32)));
        DataColumn dataColumn = new DataColumn("Implementation", typeof (ImplementationToken));
        this.Columns.Add(dataColumn);

        uint implementationIndexSize = sizeOpts.GetCodedIndexSize(ImplementationToken.GetImplementationTables());
        bool stringIndex = sizeOpts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        // TypeDefId is fixed at 4 bytes regardless of table sizes. With 2-byte string indexes and
        // a 2-byte Implementation index, a row is 4+4+2+2+2 = 14 bytes.
        byte[] _metSize= new byte[]
        {
            4,
            4,
            (byte) (stringIndex ? (byte)4 : (byte)2),
            (byte) (stringIndex ? (byte)4 : (byte)2),
            (byte) implementationIndexSize
        };
        this.ColumnWidths = _metSize;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);
        uint implementationIndexSize = flags.GetCodedIndexSize(ImplementationToken.GetImplementationTables());
        bool stringIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);

        this.BeginLoadData();
        for (uint i = 0U; i < this.ExpectedRowCount; i++)
        {
            DataRow dataRow = this.NewRow();
            // Read as UInt32 and cast through Int32, so the full 32-bit pattern lands in the
            // TypeFlags value.
            dataRow["Flags"] = (MetadataConstants.TypeFlags)(Int32)br.ReadUInt32();
            // TypeDefId always consumes 4 bytes and is wrapped as a TypeDef CodedToken.
            dataRow["TypeDefId"] = new CodedToken(MetadataConstants.ElementType.TypeDef, (UInt32)br.ReadUInt32());
            dataRow["TypeName"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            dataRow["TypeNamespace"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            dataRow["Implementation"] = new ImplementationToken(((implementationIndexSize == 2U) ? br.ReadUInt16() : br.ReadUInt32()));
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        uint implementationIndexSize = opts.GetCodedIndexSize(ImplementationToken.GetImplementationTables());
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            bw.Write((uint)((int)((MetadataConstants.TypeFlags)dataRow["Flags"])));
            // Width 4 is passed directly, matching the fixed 4-byte read in LoadRows.
            this.WriteCodedIndex(bw, dataRow["TypeDefId"], 4U);
            this.WriteIndex(bw, dataRow["TypeName"], stringIndex);
            this.WriteIndex(bw, dataRow["TypeNamespace"], stringIndex);
            this.WriteCodedIndex(bw, dataRow["Implementation"], implementationIndexSize);
        }
    }
}



/// <summary>
/// Rows hold 2-byte flags, a string-heap name and a blob-heap signature.
/// </summary>
public class FieldTable : MetadataTable
{
    public FieldTable(uint rows, MetadataTables opts) : base(MetadataConstants.ElementType.Field, rows)
    {
        this.Columns.Add(new DataColumn("Flags", typeof (MetadataConstants.FieldAttributes)));
        this.Columns.Add(new DataColumn("Name", typeof (UInt32)));
        this.Columns.Add(new DataColumn("Signature", typeof (UInt32)));
        
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool blobIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        // For example, a small string heap and a large blob heap give 2 + 2 + 4 = 8 bytes per row.
        byte[] _siz = new byte[]
        {
            2,
            (byte) (stringIndex ? (byte)4 : (byte)2),
            (byte) (blobIndex ? (byte)4 : (byte)2)
        };
        this.ColumnWidths = _siz;
    }
    public override void LoadRows(BinaryReader br, MetadataTables flags)
    {
        base.LoadRows(br, flags);

        bool stringIndex = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        // extendedReference carries the blob-heap flag and sets the width of the Signature index.
        bool extendedReference = flags.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);

        BeginLoadData();
        for (uint rId = 0U; rId < this.ExpectedRowCount; rId++)
        {
            DataRow dataRow = this.NewRow();
            dataRow["Flags"] = (MetadataConstants.FieldAttributes)br.ReadUInt16();
            dataRow["Name"] = (stringIndex ? br.ReadUInt32() : br.ReadUInt16());
            dataRow["Signature"] = (extendedReference ? br.ReadUInt32() : br.ReadUInt16());
            this.Rows.Add(dataRow);
        }
        this.EndLoadData();
        this.AcceptChanges();
    }
    public override void SaveRows(BinaryWriter bw, MetadataTables opts)
    {
        long position = bw.BaseStream.Position;
        base.SaveRows(bw, opts);
        bool stringIndex = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.StringIndexSize);
        bool hasExtendedReference = opts.HasHeapFlag(MetadataConstants.HeapSizeFlags.BlobIndexSize);
        for (int i = 0; i < this.Rows.Count; i++)
        {
            DataRow dataRow = this.Rows[i];
            bw.Write((ushort)((int)((MetadataConstants.FieldAttributes)dataRow["Flags"])));
            this.WriteIndex(bw, dataRow["Name"], stringIndex);
            // The Signature width follows the blob flag from opts; it must match the flag LoadRows
            // used for the round trip to reproduce the file.
            this.WriteIndex(bw, dataRow["Signature"], hasExtendedReference);
        }
    }
}
