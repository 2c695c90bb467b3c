using System;
using System.IO;

/// <summary>
/// As described in "The Portable Executable (PE) Format"
/// </summary>
public class StandardFields
{
    private readonly ushort magic;
    private readonly byte majorLinkerVersion;
    private readonly byte minorLinkerVersion;
    private readonly uint sizeOfCode;
    private readonly uint sizeOfInitializedData;
    private readonly uint sizeOfUninitializedData;
    private readonly uint addressOfEntryPoint;
    private readonly uint baseOfCode;
    private readonly uint baseOfData;

    public StandardFields(BinaryReader binaryReader)
    {
        this.magic = binaryReader.ReadUInt16();
        if (this.magic != PeConstants.Pe32Magic && this.magic != PeConstants.Pe32PlusMagic)
        {
            throw new ArgumentException();
        }

        this.majorLinkerVersion = binaryReader.ReadByte();
        this.minorLinkerVersion = binaryReader.ReadByte();
        this.sizeOfCode = binaryReader.ReadUInt32();
        this.sizeOfInitializedData = binaryReader.ReadUInt32();
        this.sizeOfUninitializedData = binaryReader.ReadUInt32();
        this.addressOfEntryPoint = binaryReader.ReadUInt32();
        this.baseOfCode = binaryReader.ReadUInt32();
        this.baseOfData = binaryReader.ReadUInt32();
    }

    // PE32+ has no BaseOfData: the four bytes read there are the low half of its 8-byte ImageBase
    public bool IsPe32Plus => this.magic == PeConstants.Pe32PlusMagic;
}
