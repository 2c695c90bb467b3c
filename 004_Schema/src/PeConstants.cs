/*
 * Collects the numeric values the PE readers compare against or cast to: the signatures and the
 * offset checked while locating headers, the optional-header magic values, and enums that name raw
 * header fields. The [Flags] enums let bits be combined and tested, and the others map one code to
 * one name.
 */
using System;

/// <summary>
/// As described in "The Portable Executable (PE) Format"
/// </summary>
public sealed class PeConstants
{
    public const int DosSignature = 0x5A4D;
    /// <summary>
    /// ManagedImage seeks to this absolute file position, reads a 32-bit offset there, and then
    /// seeks to that offset, where PeHeaders expects PeSignature.
    /// </summary>
    public const int PeHeaderOffsetPosition = 0x3C;
    public const int PeSignature = 0x4550;
    public const int I386Machine = 0x14C;
    public const int DefaultFileAlignment = 0x200;
    public const int NoOptions = 0;
    /// <summary>
    /// StandardFields accepts only these two magic values and throws ArgumentException for any
    /// other. PE32+ is recognised by Pe32PlusMagic alone.
    /// </summary>
    public const int Pe32Magic = 0x10B;
    public const int Pe32PlusMagic = 0x20B;

    public enum ElementKind : int
    {
        EndMarker = 0,
        Void = 1,
        Boolean = 2,
        Char = 3,
        SByte = 4,
        Byte = 5,
        Int16 = 6,
        UInt16 = 7,
        Int32 = 8,
        UInt32 = 9,
        Int64 = 10,
        UInt64 = 11,
        Single = 12,
        Double = 13,
        String = 14,
        Pointer = 15,
    }

    [Flags]
    public enum SectionFlags : uint
    {
        Sequential = 0x1,
        Explicit = 0x2,
        Auto = 0x4,
        HighBitFlag = 0x10000,
    }

    [Flags]
    public enum ImageFlags : ushort
    {
        RunFromSwap = 0x0800,
        LargeAddressAware = 0x2000,
        SystemFile = 0x8000,
    }

    /// <summary>
    /// CoffHeader casts its raw 16-bit field straight to this type, so bits with no named member,
    /// such as 0x0800, are kept in the value.
    /// </summary>
    [Flags]
    public enum FileCharacteristics : ushort
    {
        RelocsStripped = 0x0001,
        ExecutableImage = 0x0002,
        LineNumsStripped = 0x0004,
        LocalSymsStripped = 0x0008,
        AggressiveWsTrim = 0x0010,
        Reserved64 = 0x0020,
        ReservedFlag = 0x0040,
        BytesReversedLo = 0x0080,
        Machine32Bit = 0x0100,
        DebugStripped = 0x0200,
        RemovableRunFromSwap = 0x0400,
        NetRunFromSwap = 0x1000,
        SystemImage = 0x2000,
        DllFile = 0x4000,
        BytesReversedHi = 0x8000,
    }

    public enum Subsystem : ushort
    {
        Unknown = 0,
        Native = 1,
        WindowsGui = 2,
        WindowsCui = 3,
        PosixCui = 7,
        WindowsCeGui = 9,
        EfiApplication = 10,
        EfiBootServiceDriver = 11,
        EfiRuntimeDriver = 12,
    }

    /// <summary>
    /// Flag17Alias repeats Flag17's value, and the members from Flag21And22 through Flag25Mid are
    /// multi-bit values rather than single bits. For example, Flag24 is 0x600000, which is 0x200000
    /// | 0x400000, so HasFlag(Flag24) is true for any value that has both Flag21 and Flag23 set.
    /// </summary>
    [Flags]
    public enum MetadataFlags : ulong
    {
        NoneFlag = 0x0UL,
        Flag1 = 0x1UL,
        Flag2 = 0x2UL,
        Flag3 = 0x4UL,
        Flag4 = 0x8UL,
        Flag5 = 0x10UL,
        Flag6 = 0x20UL,
        Flag7 = 0x40UL,
        Flag8 = 0x80UL,
        Flag9 = 0x100UL,
        Flag10 = 0x200UL,
        Flag11 = 0x400UL,
        Flag12 = 0x800UL,
        Flag13 = 0x1000UL,
        Flag15 = 0x8000UL,
        Flag17 = 0x20000UL,
        Flag17Alias = 0x20000UL,
        Flag18 = 0x40000UL,
        Flag19 = 0x80000UL,
        Flag20 = 0x100000UL,
        Flag21 = 0x200000UL,
        Flag21And22 = 0x300000UL,
        Flag23 = 0x400000UL,
        Flag23And22 = 0x500000UL,
        Flag24 = 0x600000UL,
        Flag24And23 = 0x700000UL,
        Flag24Wide = 0x800000UL,
        Flag25 = 0x900000UL,
        Flag25And24 = 0xA00000UL,
        Flag25And23 = 0xB00000UL,
        Flag25Wide = 0xC00000UL,
        Flag25Low = 0xD00000UL,
        Flag25Mid = 0xE00000UL,
        Flag25High = 0x1000000UL,
        Flag26 = 0x2000000UL,
        Flag27 = 0x4000000UL,
        Flag28 = 0x8000000UL,
        Flag29 = 0x10000000UL,
        Flag30 = 0x20000000UL,
        Flag31 = 0x40000000UL,
        Flag32 = 0x80000000UL,
    }
}
