using System.IO;

/// <summary>
/// As described in "The Portable Executable (PE) Format"
/// </summary>
public class PeOptionalHeader
{
    private readonly StandardFields standardFields;
    private readonly ImageHeader imageHeader;
    private readonly IndexRange[] dataDirectories;

    public PeOptionalHeader(BinaryReader binaryReader)
    {
        this.standardFields = new StandardFields(binaryReader);
        this.imageHeader = new ImageHeader(binaryReader, this.standardFields.IsPe32Plus);
        this.dataDirectories = new IndexRange[this.imageHeader.Checksum()];
        for (int i = 0; i < this.dataDirectories.Length; i++)
        {
            this.dataDirectories[i] = new IndexRange(binaryReader);
        }
    }

    public IndexRange[] DataDirectories
    {
        get { return this.dataDirectories; }
    }
}
