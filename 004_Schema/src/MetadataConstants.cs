/*
 * Collects the numeric and string constants that signature parsing compares against: stream names,
 * masks for compressed integers, attribute and flag enums, and element codes. None of it holds
 * state. The signature classes test their leading byte against CallingConventionKind and peek
 * through ElementCode for modifier, pinned and sentinel bytes.
 */
using System;
using System.Reflection;

public sealed class MetadataConstants
{
    public const int Signature = 0x424A5342;

    // Streams
    public const string TablesStreamName = "#~";
    /// <summary>
    /// Stream names are matched as exact strings, including case and the leading '#'.
    /// </summary>
    public const string StringsStreamName = "#Strings";
    public const string UserStringsStreamName = "#US";
    public const string GuidStreamName = "#GUID";
    public const string BlobStreamName = "#Blob";

    // Signature format constants
    public const byte OneByteMask = 0x80;
    /// <summary>
    /// Each mask and value pair classifies a compressed integer's lead byte, which has a form when
    /// lead &amp; mask equals that form's value. For example, 0x45 &amp; 0x80 = 0x00 (one byte),
    /// 0x85 &amp; 0xC0 = 0x80 (two bytes) and 0xC5 &amp; 0xE0 = 0xC0 (four bytes).
    /// </summary>
    public const byte OneByteValue = 0x00;
    public const byte FourByteFlag = 0xC0;
    public const byte TwoByteFlag = 0x80;
    public const byte FourByteMask = 0xE0;
    public const byte TwoByteMask = 0xC0;

    /// <summary>
    /// The low three bits form one access field, not separate flags: Public (6) contains the bits
    /// of FamANDAssem (2) and Family (4). Compare (attrs &amp; MemberAccessMask) with a value
    /// instead of testing single bits. CompilerControlled is 0 and can only be detected by
    /// equality.
    /// </summary>
    [Flags]
    public enum FieldAttributes
    {
        CompilerControlled = 0x0,
        Private = 0x1,
        FamANDAssem = 0x2,
        Assembly = 0x3,
        Family = 0x4,
        FamORAssem = 0x5,
        Public = 0x6,
        MemberAccessMask = 0x7,
        Static = 0x0010,
        InitOnly = 0x0020,
        Literal = 0x0040,
        NotSerialized = 0x0080,
        SpecialName = 0x0200,
        PInvokeImpl = 0x2000,
        RTSpecialName = 0x0400,
        HasFieldMarshal = 0x1000,
        HasDefault = 0x8000,
        HasFieldRVA = 0x0100,
    };

    /// <summary>
    /// Access works as in FieldAttributes, through MemberAccessMask. ReuseSlot is 0, so it only
    /// means that NewSlot is clear.
    /// </summary>
    [Flags]
    public enum MethodAttributes
    {
        Private = 0x0001,
        FamANDAssem = 0x0002,
        Assem = 0x0003,
        Family = 0x0004,
        FamORAssem = 0x0005,
        Public = 0x0006,
        MemberAccessMask = 0x0007,
        Static = 0x0010,
        Final = 0x0020,
        Virtual = 0x0040,
        HideBySig = 0x0080,
        ReuseSlot = 0x0000,
        NewSlot = 0x0100,
        Strict = 0x0200,
        Abstract = 0x0400,
        SpecialName = 0x0800,
        PInvokeImpl = 0x2000,
        UnmanagedExport = 0x0008,
        RTSpecialName = 0x1000,
        HasSecurity = 0x4000,
        RequireSecObject = 0x8000
    };
    /// <summary>
    /// TinyFormat and FatFormat share the bit 0x2, so tell them apart with (b &amp; 3): 0x2A gives
    /// 2 (tiny) and 0x13 gives 3 (fat).
    /// </summary>
    public enum MethodHeaderFlags
    {
        TinyFormat = 2,
        FatFormat = 3,
        MoreSects = 8,
        InitLocals = 0x10
    };
    public enum ExtraSectionFlags
    {
        EHTable = 0x0001,
        OptILTable = 0x0002,
        FatFormat = 0x0040,
        MoreSects = 0x0080,
    };
    /// <summary>
    /// Exception is 0, so that clause kind can be recognized only by equality, never by a bit test.
    /// </summary>
    public enum ExceptionClauseFlags
    {
        Exception = 0,
        Filter = 1,
        Finally = 2,
        Fault = 4
    };
    /// <summary>
    /// Several members share a value; for example, Value0, Value0Alt, Value0Other and Value0Third
    /// are all 0. Enum.GetName or ToString on such a value may return any of them.
    /// </summary>
    public enum TypeFlags
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
        Value6 = 6,
        Value7 = 7,
        LayoutMask = 7,
        Value0Alt = 0,
        Value8 = 0x08,
        Value16 = 0x10,
        Value24 = 0x18,
        Value0Other = 0x00,
        Value32 = 0x20,
        Value32Alt = 0x20,
        Value128 = 0x80,
        Value256 = 0x0100,
        Value1024 = 0x0400,
        Value4096 = 0x1000,
        Value8192 = 0x2000,
        Value0Third = 0,
        Value65536 = 0x00010000,
        Value131072 = 0x00020000,
        Value196608 = 0x00030000,
        Value196608Alt = 0x00030000,
        Value12582912 = 0x00c00000,
        Value1048576 = 0x00100000,
        Value2048 = 0x00000800,
        Value262144 = 0x00040000
    };
    public enum ParamFlags
    {
        Value1 = 0x0001,
        Value2 = 0x0002,
        Value16 = 0x0010,
        Value4096 = 0x1000,
        Value8192 = 0x2000,
        Value53216 = 0xCFE0
    };
    public enum PropertyAttributes
    {
        Value512 = 0x0200,
        Value1024 = 0x0400,
        Value4096 = 0x1000,
        Value59903 = 0xe9ff,
    };
    [Flags]
    public enum MethodSemanticsAttributes
    {
        Value1 = 0x1,
        Value2 = 0x2,
        Value4 = 0x4,
        Value8 = 0x8,
        Value16 = 0x10,
        Value32 = 0x20,
    };
    /// <summary>
    /// Values 0x00 to 0x07 are not distinct bits: Unmanaged 0x06 equals StdCall | FastCall, and
    /// LocalSig 0x07 holds all three low bits. A test like (c &amp; VarArg) != 0 is therefore true
    /// for any byte that shares a bit with 0x05, such as 0x01 or 0x07. Generic, HasThis and
    /// ExplicitThis are single bits, and FieldSignature is ExplicitThis | Cdecl.
    /// </summary>
    [Flags]
    public enum CallingConventionKind : byte
    {
        Default = 0x00,
        Cdecl = 0x01,
        StdCall = 0x02,
        ThisCall = 0x03,
        FastCall = 0x04,
        VarArg = 0x05,
        Unmanaged = 0x06,
        LocalSig = 0x07,
        Value8 = 0x08,
        Generic = 0x10,
        HasThis = 0x20,
        ExplicitThis = 0x40,
        FieldSignature = 0x41,
    };
    public enum MethodImplAttributes
    {
        Value0 = 0x00000000,
        Value1 = 0x00000001,
        Value2 = 0x00000002,
        Value3 = 0x00000003,
        Value3Alt = 0x00000003,
        Value4 = 0x00000004,
        Value0Alt = 0x00000000,
        Value4Alt = 0x00000004,
        Value16 = 0x00000010,
        Value128 = 0x00000080,
        Value4096 = 0x00001000,
        Value32 = 0x00000020,
        Value8 = 0x00000008,
        Value65535 = 0xffff,
    };
    public enum BoolFlag
    {
        False = 0x0,
        True = 0x1,
    };
    public enum GenericParamAttributes
    {
        Value0 = 0x00,
        Value1 = 0x01,
        Value2 = 0x02,
        Value3 = 0x03,
        Value4 = 0x04,
        Value8 = 0x08,
        Value16 = 0x10,
        Value28 = 0x1c,
    };

    public enum PInvokeAttributes
    {
        Value1 = 0x0001,
        Value0 = 0x0000,
        Value2 = 0x0002,
        Value4 = 0x0004,
        Value6 = 0x0006,
        Value6Alt = 0x0006,
        Value64 = 0x0040,
        Value256 = 0x0100,
        Value512 = 0x0200,
        Value768 = 0x0300,
        Value1024 = 0x0400,
        Value1280 = 0x0500,
        Value1792 = 0x0700,
    };

    public enum ManifestResourceAttributes
    {
        Value1 = 0x1,
        Value2 = 0x0002,
        Value7 = 0x0007,
    };
    public enum AssemblyFlags
    {
        Value1 = 0x0001,
        Value0 = 0x0000,
        Value48 = 0x0030,
        Value256 = 0x0100,
        Value32768 = 0x8000,
        Value16384 = 0x4000,
    };

    /// <summary>
    /// Each member is one bit of a byte, so a heap-size byte can carry any combination; 0x05, for
    /// example, sets StringIndexSize and BlobIndexSize.
    /// </summary>
    public enum HeapSizeFlags : byte
    {
        StringIndexSize = 0x01,
        GuidIndexSize = 0x02,
        BlobIndexSize = 0x04
    }

    public enum EventAttributes
    {
        Value512 = 0x00000200,
        Value1024 = 0x00000400,
    };
    public enum AssemblyHashAlgorithm
    {
        Value0 = 0x0000,
        Value32771 = 0x8003,
        Value32772 = 0x8004,
    };
    /// <summary>
    /// Two value ranges share this enum, so many names collide: Boolean and TypeRef are both 0x1,
    /// and End and NotUsed are both 0xff. Turning such a value into a name may return either one.
    /// </summary>
    public enum ElementType
    {
        End = 0xff,
        Void = 0x0,
        Boolean = 0x1,
        Char = 0x2,
        I1 = 0x3,
        U1 = 0x4,
        I2 = 0x5,
        U2 = 0x6,
        I4 = 0x7,
        U4 = 0x8,
        I8 = 0x9,
        U8 = 0xa,
        R4 = 0xb,
        R8 = 0xc,
        StringType = 0xd,
        Ptr = 0xe,
        ByRef = 0xf,
        ValueType = 0x10,
        ClassType = 0x11,
        Var = 0x12,
        Array = 0x13,
        GenericInst = 0x14,
        TypedByRef = 0x15,
        ITypeAlt = 0x16,
        UIntPtr = 0x17,
        FnPtr = 0x18,
        ObjectType = 0x19,
        SzArray = 0x1a,
        MVar = 0x1b,
        CModReqd = 0x1c,
        CModOpt = 0x1d,
        Internal = 0x1e,
        Modifier = 0x1f,
        Sentinel = 0x20,
        Pinned = 0x21,
        Ptr2 = 0x22,
        Reserved = 0x23,
        Reserved2 = 0x24,
        Reserved3 = 0x25,
        Reserved4 = 0x26,
        Reserved5 = 0x27,
        Reserved6 = 0x28,
        Reserved7 = 0x29,
        Reserved8 = 0x2a,
        Reserved9 = 0x2b,
        Reserved10 = 0x2c,
        NotUsed = 0xff,
        TypeRef = 0x1, TypeDef = 0x2, FieldPtr = 0x3, Field = 0x4, MethodPtr = 0x5, MethodDef = 0x6, Method = 0x6, ParamPtr = 0x7,
        InterfaceImpl = 0x9, MemberRef = 0xa, CustomAttribute = 0xc, FieldMarshal = 0xd, DeclSecurity = 0xe, ClassLayout = 0xf,
        FieldLayout = 0x10, StandAloneSig = 0x11, EventMap = 0x12, EventPtr = 0x13, Event = 0x14, PropertyMap = 0x15,
        PropertyPtr = 0x16, Property = 0x17, MethodSemantics = 0x18, MethodImpl = 0x19, TypeSpec = 0x1b, ImplMap = 0x1c,
        FieldRVA = 0x1d, FieldRva = 0x1d, EncLog = 0x1e, EncMap = 0x1f, Assembly = 0x20, AssemblyProcessor = 0x21,
        AssemblyRef = 0x23, AssemblyRefProcessor = 0x24, File = 0x26, ExportedType = 0x27, ManifestResource = 0x28,
        GenericParam = 0x2a, MethodSpec = 0x2b, GenericParamConstraint = 0x2c, FASTCALL = TypeDef, THISCALL = MethodDef
    };
    /// <summary>
    /// The CodeN members carry the numbers, and each upper-case name aliases one of them, so a name
    /// lookup may return either the alias or the CodeN name. The parsers compare raw bytes against
    /// these aliases: CMOD_REQD is 0x1f, CMOD_OPT 0x20, SENTINEL 0x41 and PINNED 0x45.
    /// </summary>
    public enum ElementCode
    {
        Code0 = 0x00,
        Code1 = 0x01,
        Code2 = 0x02,
        Code3 = 0x03,
        Code4 = 0x04,
        Code5 = 0x05,
        Code6 = 0x06,
        Code7 = 0x07,
        Code8 = 0x08,
        Code9 = 0x09,
        Code10 = 0x0a,
        Code11 = 0x0b,
        Code12 = 0x0c,
        Code13 = 0x0d,
        Code14 = 0x0e,
        Code15 = 0x0f,
        Code16 = 0x10,
        Code17 = 0x11,
        Code18 = 0x12,
        Code19 = 0x13,
        Code20 = 0x14,
        Code21 = 0x15,
        Code22 = 0x16,
        Code24 = 0x18,
        Code25 = 0x19,
        Code27 = 0x1b,
        Code28 = 0x1c,
        Code29 = 0x1d,
        Code30 = 0x1e,
        Code31 = 0x1f,
        Code32 = 0x20,
        Code33 = 0x21,
        Code64 = 0x40,
        Code65 = 0x41,
        Code69 = 0x45,
        Code80 = 0x50,
        Code81 = 0x51,
        Code82 = 0x52,
        Code83 = 0x53,
        Code84 = 0x54,
        Code85 = 0x55,
        END = Code0, VOID = Code1, BOOLEAN = Code2, CHAR = Code3, I1 = Code4, U1 = Code5, I2 = Code6, U2 = Code7, I4 = Code8,
        U4 = Code9, I8 = Code10, U8 = Code11, R4 = Code12, R8 = Code13, STRING = Code14, PTR = Code15, BYREF = Code16,
        VALUETYPE = Code17, CLASS = Code18, VAR = Code19, ARRAY = Code20, GENERICINST = Code21, TYPEDBYREF = Code22,
        I = Code24, U = Code25, FNPTR = Code27, OBJECT = Code28, SZARRAY = Code29, MVAR = Code30, CMOD_REQD = Code31,
        CMOD_OPT = Code32, INTERNAL = Code33, MODIFIER = Code64, SENTINEL = Code65, PINNED = Code69, BOXED = Code81,
        RESERVED = Code82, PROPERTY = Code84, ENUM = Code85,
    };
}
