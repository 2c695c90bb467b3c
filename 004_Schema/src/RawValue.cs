using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
public struct RawValue {
    [FieldOffset(0)]
    public bool BoolValue;
    [FieldOffset(0)]
    public char CharValue;
    [FieldOffset(0)]
    public short ShortValue;
    [FieldOffset(0)]
    public int IntValue;
    [FieldOffset(0)]
    public long LongValue;
    [FieldOffset(0)]
    public byte ByteValue;
    [FieldOffset(0)]
    public ushort UShortValue;
    [FieldOffset(0)]
    public uint UIntValue;
    [FieldOffset(0)]
    public ulong ULongValue;
    [FieldOffset(0)]
    public float FloatValue;
    [FieldOffset(0)]
    public double DoubleValue;
}
