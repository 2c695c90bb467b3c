/*
 * Reads the PE signature, COFF file header, optional header and section table in that order from a
 * reader already placed at the PE header, since each part starts where the previous one ended.
 */
using System;
using System.IO;

/// <summary>
/// As described in "The Portable Executable (PE) Format"
/// </summary>
public class PeHeaders
{
    private readonly uint signature;
    private readonly CoffHeader fileHeader;
    private readonly PeOptionalHeader optionalHeader;
    private readonly SectionHeader[] sections;

    public PeHeaders(BinaryReader binaryReader)
    {
        this.signature = binaryReader.ReadUInt32();
        if (this.signature != PeConstants.PeSignature)
        {
            throw new ArgumentException();
        }

        this.fileHeader = new CoffHeader(binaryReader);
        this.optionalHeader = new PeOptionalHeader(binaryReader);
        // The count comes from the COFF header. With zero sections the array is empty, and
        // RvaToFileOffset then returns 0 for every address.
        this.sections = new SectionHeader[this.fileHeader.NumberOfSections];
        for (int i = 0; i < this.sections.Length; i++)
        {
            this.sections[i] = new SectionHeader(binaryReader);
        }
    }

    public CoffHeader FileHeader
    {
        get { return this.fileHeader; }
    }

    public PeOptionalHeader OptionalHeader
    {
        get { return this.optionalHeader; }
    }

    public SectionHeader[] Sections
    {
        get { return this.sections; }
    }
}
