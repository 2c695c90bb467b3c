/*
 * Parses the standard fields, then the image header, whose layout depends on the PE32/PE32+ magic,
 * then as many data directories as the image header declares, which may be none.
 */
using System.IO;

/// <summary>
/// As described in "The Portable Executable (PE) Format"
/// </summary>
public class PeOptionalHeader
{
    private readonly StandardFields standardFields;
    private readonly ImageHeader imageHeader;
    private readonly DataDirectory[] dataDirectories;

    public PeOptionalHeader(BinaryReader binaryReader)
    {
        this.standardFields = new StandardFields(binaryReader);
        this.imageHeader = new ImageHeader(binaryReader, this.standardFields.IsPe32Plus);
        this.dataDirectories = new DataDirectory[this.imageHeader.NumberOfRvaAndSizes()];
        for (int i = 0; i < this.dataDirectories.Length; i++)
        {
            this.dataDirectories[i] = new DataDirectory(binaryReader);
        }
    }

    public DataDirectory[] DataDirectories
    {
        get { return this.dataDirectories; }
    }
}
