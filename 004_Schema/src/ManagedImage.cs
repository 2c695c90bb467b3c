/*
 * Opens a file as a managed portable executable: it checks the DOS signature, follows the stored
 * PE header offset, parses the PE headers, then uses data directory 14 to find the CLR header and
 * from that the metadata root. Each step that finds nothing returns early and leaves the later
 * fields null. RvaToFileOffset maps relative addresses to file positions through the section
 * headers for each seek after the headers.
 */
using System;
using System.IO;

/// <summary>
/// Portable executable metadata reader.
/// </summary>
public class ManagedImage
{
    private readonly string path;
    private readonly PeHeaders peHeaders;
    private readonly ClrHeader clrHeader;
    private MetadataRoot metadata;

    public ManagedImage(string path)
        : this(path, true)
    {   
    }

    public ManagedImage(string path, bool createDotTextSection)
    {
        this.path = path;
        if (!File.Exists(this.path))
        {
            throw new FileNotFoundException(path);
        }

        using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            using (BinaryReader binaryReader = new BinaryReader(fileStream))
            {
                UInt16 sig = binaryReader.ReadUInt16();
                if (sig != PeConstants.DosSignature)
                {
                    throw new InvalidOperationException();
                }

                binaryReader.BaseStream.Seek(PeConstants.PeHeaderOffsetPosition, SeekOrigin.Begin);
                int peHeaderOffset = binaryReader.ReadInt32();
                binaryReader.BaseStream.Seek(peHeaderOffset, SeekOrigin.Begin);

                this.peHeaders = new PeHeaders(binaryReader);
                // Images with 14 or fewer data directories have no entry at index 14, so clrHeader
                // and metadata stay null.
                if (this.peHeaders.OptionalHeader.DataDirectories.Length <= 14)
                {
                    return;
                }

                var clrDataDirectory = this.peHeaders.OptionalHeader.DataDirectories[14];
                // RvaToFileOffset returns 0 when no section contains the address, and 0 is taken
                // as "not managed".
                uint clrDirectoryOffset = this.RvaToFileOffset(clrDataDirectory.Start());
                if (clrDirectoryOffset == 0)
                {
                    return;
                }

                binaryReader.BaseStream.Seek(clrDirectoryOffset, SeekOrigin.Begin);
                this.clrHeader = new ClrHeader(binaryReader);

                // With false, only the CLR header is read, and metadata stays null until
                // LoadFilteredMetadata is called.
                if (!createDotTextSection)
                {
                    return;
                }

                uint metaDataAddress = this.RvaToFileOffset(this.clrHeader.MetaData().Start());
                if (metaDataAddress <= 0)
                {
                    return;
                }

                binaryReader.BaseStream.Seek(metaDataAddress, SeekOrigin.Begin);
                // peHeaders is already assigned here, so RvaToFileOffset works if MetadataRoot
                // calls back into this instance.
                this.metadata = new MetadataRoot(this, binaryReader);
            }
        }
    }

    /// <summary>
    /// Rebuilds metadata, passing the given element types to MetadataRoot, and replaces any earlier
    /// root. It returns false without opening the file when there is no CLR header or the metadata
    /// address maps to no section.
    /// </summary>
    public bool LoadFilteredMetadata(MetadataConstants.ElementType[] unloadSections)
    {
        if (this.clrHeader == null)
        {
            return false;
        }

        uint metaDataAddress = this.RvaToFileOffset(this.clrHeader.MetaData().Start());
        if (metaDataAddress == 0)
        {
            return false;
        }

        // The file is reopened from the stored path, so it must still exist and be readable.
        using (FileStream fileStream = new FileStream(this.path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            using (BinaryReader binaryReader = new BinaryReader(fileStream))
            {
                binaryReader.BaseStream.Seek(metaDataAddress, SeekOrigin.Begin);
                this.metadata = new MetadataRoot(this, binaryReader, unloadSections);
                return true;
            }
        }
    }

    /// <summary>
    /// Relative virtual address to physical address
    /// </summary>
    /// <param name="addr"></param>
    /// <returns>The physical offset into the portable executable file</returns>
    public uint RvaToFileOffset(uint addr)
    {
        uint ret = 0;
        // The first section that reports a nonzero offset wins, and 0 means no section maps the
        // address.
        foreach (SectionHeader header in this.peHeaders.Sections)
        {
            ret = header.RvaToFileOffset(addr);
            if (ret != 0)
            {
                return ret;
            }
        }

        return 0;
    }

    public string FilePath
    {
        get { return this.path; }
    }

    public MetadataRoot Metadata
    {
        get { return this.metadata; }
    }
}
