using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;

/// <summary>
/// Description of a #US heap.
/// </summary>
[DefaultMemberAttribute("Item")]
public class UserStringHeap : MetadataHeap
{
	private uint[] _Offsets;

	public UserStringHeap(BinaryReader Reader, StreamHeader streamHeader) : base(Reader, streamHeader)
	{
		ReadOffsets();
	}

	private void ReadOffsets()
	{

		ArrayList res = new ArrayList();
		UInt32 pos = 0;
		UInt32 size;
		while (pos < (UInt32)this.data.Length)
		{
			res.Add(pos);
			size = MetadataHeap.ReadCompressedUInt(this.data, pos);
			pos = pos + MetadataHeap.LengthPrefixSize(size);
			pos = pos + size;
		}
		this._Offsets = (uint[])res.ToArray(typeof(UInt32));
	}

	public string GetUserString(UInt32 index)
	{
		if ((UInt64)index >= (UInt64)this._Offsets.Length)
			return string.Empty;
		UInt32 tmp = _Offsets[index];
		if (data == null || (UInt64)tmp >= (UInt64)data.Length)
			return string.Empty;
		UInt32 size = ReadCompressedUInt(data, tmp);
		if (size == 0)
			return string.Empty;
		if (size != 0)
			tmp += LengthPrefixSize(size);
		Encoding enc = Encoding.Unicode;
		return enc.GetString(data, (int)tmp, (int)size-1);
	}

	public UInt32 Count
	{
		get { return (UInt32)this._Offsets.Length; }
	}

	public Int32 IndexOfOffset(UInt32 offset)
	{
		return Array.IndexOf(_Offsets, offset);
	}
}
