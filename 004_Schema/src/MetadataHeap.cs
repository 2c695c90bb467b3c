using System;
using System.IO;

public abstract class MetadataHeap
{
	// heaps are created from a stream using this constructor, because
	// their format is unknown altogether at compile time.
	public MetadataHeap(BinaryReader Reader, StreamHeader streamHeader)
	{
		this.streamHeader = streamHeader;
		this.m_refOffset = Reader.BaseStream.Position;
		this.data = Reader.ReadBytes((Int32)(streamHeader.Size()));
	}

	// the descriptive header
	protected readonly StreamHeader streamHeader;

	// file offset of where this heap was read
	private long m_refOffset;

	// the data, which can be encoded however...
	protected Byte[] data;

	// the file offset of this heap
	public long Offset
	{
		get { return this.m_refOffset; }
	}

	public void SetOffset(long offset)
	{
		this.m_refOffset = offset;
	}

	// virtual length function
	public virtual UInt32 Length
	{
		get { return data == null ? 0 : (UInt32)data.Length; }
	}

	// update back file contents at the same position and with the new datas
	public bool WriteTo(BinaryWriter Writer)
	{
		if (Writer == null)
			return false;
		Writer.BaseStream.Seek(this.m_refOffset, SeekOrigin.Begin);
		Writer.Write(data, 0, (int)(this.Length));
		return true;
	}

	public static UInt32 LengthPrefixSize(UInt32 num)
	{
		if (num < 128)
			return 1;
		if (num <= 16383)
			return 2;	// the biggest compressed number < 2^14
		return 4;	// the biggest compressed num < 2^29
	}


	// integer size can vary from 1 to 4 bytes inside the heap
	public static UInt32 ReadCompressedUInt(Byte[] data, UInt32 offset)
	{
		UInt32 pos = offset;
		if ((data[pos] & MetadataConstants.OneByteMask) == MetadataConstants.OneByteValue)
			return (UInt32)data[pos];
		if ((Int64)pos >= data.Length - 1)
			return 0;
		if ((data[pos] & MetadataConstants.TwoByteMask) == MetadataConstants.TwoByteFlag)
		{
			Byte rem = (Byte)(data[pos] & 0x3F);
			Byte New = data[pos+1];
			return ((UInt32)rem * 256) + (UInt32)New;
		}
		// room for 3 bytes more?
		if ((Int64)pos >= data.Length - 3)
			return 0;
		if ((data[pos] & MetadataConstants.FourByteMask) == MetadataConstants.FourByteFlag)
		{
			Byte rem = (Byte)(data[pos] & 0x1F);

			return ((UInt32)rem * 16777216) + ((UInt32)data[pos+1] * 65536) + ((UInt32)data[pos+2] * 256) + (UInt32)data[pos+3];
		}
		return 0;
	}

	public static int EncodedSizeOf(UInt32 num)
	{
		if (num < 128)
			return 1;	// the biggest 1-byte-compressed number < 2^7
		UInt16 big1 = 0x3FFF;
		if (num <= big1)
			return 2;	// the biggest compressed number < 2^14
		UInt32 big3 = 0x1FFFFFFF;
		if (num <= big3)
			return 4;	// the biggest compressed num < 2^29
		return -1;
	}

	public static int WriteCompressedUInt(UInt32 num, Byte[] data, UInt32 offset)
	{
		if (data == null)
			return -1;
		if (num < 128)
		{
			if ((Int64)offset >= data.Length)
				return -1;

			data[offset] = (Byte)(num & 0xFFFFFF7F);
			data[offset] &= 0xFF;
			return 1;
		}
		UInt16 big1 = 0x3FFF;
		if (num <= big1)
		{
			if ((Int64)offset >= data.Length - 1)
				return -1;

			data[offset] = (Byte)(num >> 8);
			data[offset] |= MetadataConstants.TwoByteFlag;	// 10xx xxxx
			data[offset + 1] = (Byte)(num & 0xFF);
			return 2;
		}
		UInt32 big3 = 0x1FFFFFFF;
		if (num > big3)
			return -1;

		if ((Int64)offset >= data.Length - 3)
			return -1;

		data[offset] = (Byte)(num >> 24);
		data[offset] |= MetadataConstants.FourByteFlag;	// 110x xxxx
		data[offset + 1] = (Byte)((num & 0x00FF0000) >> 16);
		data[offset + 2] = (Byte)((num & 0x0000FF00) >> 8);
		data[offset + 3] = (Byte)(num &     0x000000FF);
		return 4;
	}


}
