using System;
using System.Reflection;
using System.IO;

/// <summary>
/// Description of a raw data heap (blob).
/// They are accessed using their begin offsets rather than indexes.
/// </summary>
[DefaultMemberAttribute("Item")]
public class BlobHeap : MetadataHeap
{
	public BlobHeap(BinaryReader Reader, StreamHeader streamHeader) : base(Reader, streamHeader)
	{
	}

	// getter for a element given its beginning in bytes
	// returns an empty array if there is a problem.
	public Byte[] ReadBlob(UInt32 offset)
	{
		if (data == null || (Int64)offset >= data.Length)
			return new Byte[0];
		UInt32 size = ReadCompressedUInt(data, offset);
		if (size != 0)
			offset += LengthPrefixSize(size);
		Byte[] ret = new Byte[size];
		Array.Copy(data, (Int64)offset, ret, 0L, (Int64)size);
		return ret;
	}

	public bool WriteBlob(UInt32 offset, Byte[] blob)
	{
		if (data == null ||
		    (Int64)offset >= data.Length ||
		    offset == 0 ||
		    (Int64)offset >= data.Length - 3)
			return false;
		UInt32 maxSize = ReadCompressedUInt(data, offset);
		if (blob.Length > (Int64)maxSize)
			return false;
		UInt32 cur = offset;
		int offsetsSize = EncodedSizeOf(maxSize);
		if (offsetsSize == -1)
			return false;
		UInt32 curOS = (UInt32)offsetsSize;
		int writeBack = WriteCompressedUInt((UInt32)blob.Length, data, cur);
		if (writeBack == -1)
			return false;
		cur += (UInt32)writeBack;
		Array.Copy(blob, 0L, data, (Int64)cur, (Int64)blob.Length);
		cur += (UInt32)blob.Length;
		UInt32 diff = maxSize - (UInt32)blob.Length;
		if (diff > 0)
			for (UInt32 i = cur; i < offset + curOS + maxSize; i++)
				data[i] = 0;
		return true;
	}
}
