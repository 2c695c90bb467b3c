using System.IO;

/// <summary>
/// As described in "The Portable Executable (PE) Format"
/// </summary>
public class CoffHeader
{
    private readonly ushort machine;
    private readonly ushort numberOfSections;
    private readonly uint timeDateStamp;
    private readonly uint pointerToSymbolTable;
    private readonly uint numberOfSymbols;
    private readonly ushort optionalHeaderSize;
    private readonly PeConstants.FileCharacteristics characteristics;

    public CoffHeader(BinaryReader binaryReader)
    {
        this.machine = binaryReader.ReadUInt16();
        this.numberOfSections = binaryReader.ReadUInt16();
        this.timeDateStamp = binaryReader.ReadUInt32();
        this.pointerToSymbolTable = binaryReader.ReadUInt32();
        this.numberOfSymbols = binaryReader.ReadUInt32();
        this.optionalHeaderSize = binaryReader.ReadUInt16();
        this.characteristics = (PeConstants.FileCharacteristics)binaryReader.ReadUInt16();
    }

    /// <summary>
    /// Gets the number of sections. This indicates the size of the section table, which immediately follows the headers.
    /// </summary>
    public ushort NumberOfSections => numberOfSections;
}
