using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Collections;

/// <summary>
/// Description of a #Strings heap.
/// </summary>
[DefaultMemberAttribute("Item")]
public class StringHeap : MetadataHeap
{
	private uint[] _Offsets;
	private UInt32 _RealSize;

	public StringHeap(BinaryReader Reader, StreamHeader streamHeader) : base(Reader, streamHeader)
	{
		this._RealSize = (UInt32)(this.data.Length);

		UInt32 pos = this._RealSize - 1;
		for (; pos > 0; pos--)
		{
			if (this.data[pos] != 0 || this.data[pos-1] != 0)
				break;
		}

		this._RealSize = pos;
		ReadOffsets();
	}

	public UInt32 UsedSize
	{
		get { return this._RealSize; }
	}

	private void ReadOffsets()
	{
		ArrayList res = new ArrayList();
		UInt32 pos = 0;
		UInt32 begin;
		while (pos < this._RealSize)
		{
			begin = pos;
			while (pos < this._RealSize && this.data[pos] != 0)
				pos++;
			res.Add(begin);
			pos++;
		}
		this._Offsets = (uint[])res.ToArray(typeof(UInt32));
	}

	public string ReadString(UInt32 index)
	{
		if (this.data == null || index >= _RealSize)
			return string.Empty;
		Encoding enc = Encoding.UTF8;
		uint pos = index;
		while (pos < this._RealSize && this.data[pos] != 0)
			pos++;
		return enc.GetString(this.data, (int)index,  ( (int)pos - (int)index) );
	}

	// the full size of the heap data
	public UInt32 Capacity
	{
		get { return this.data == null ? 0 : (UInt32)this.data.Length; }
	}

	// When writing back strings at the same file position, remember that
	// the only correct Length is the used size
	public override UInt32 Length
	{
		get { return this._RealSize; }
	}

	public string[] GetAllStrings()
	{
		ArrayList res = new ArrayList();

		Encoding enc = Encoding.UTF8;
		int n;
		uint begin;
		for (n = 0; n < this._Offsets.Length; n++)
		{
			if (n < this._Offsets.Length - 1)
			{
				begin = this._Offsets[n];
				UInt32 end = this._Offsets[n+1];
				res.Add(enc.GetString(this.data, (int)begin, (int)(end - begin - 1)));
			}
			else	// last string
			{
				res.Add(ReadString(this._Offsets[n]));
			}
		}

		string[] ret = (string[])res.ToArray(typeof(string));
		return ret;
	}

	public bool WriteStrings(string[] strings)
	{
		Int32 sum = 0;
		Encoding enc = Encoding.UTF8;
		Int32 curOne;
		foreach (string curString in strings)
		{
			curOne = enc.GetByteCount(curString);
			sum += curOne + 1;
		}
		if (sum > this.streamHeader.Size())
			return false;
		this._RealSize = (UInt32)sum;
		Int32 wp = 0;
		foreach (string curString in strings)
		{
			wp += enc.GetBytes(curString, 0, curString.Length, this.data, wp);
			this.data[wp++] = 0;
		}
		// fill the rest with zeroes
		while (wp < this.data.Length)
			this.data[wp++] = 0;
		int i;
		for (i = 0; (UInt32)(this._RealSize) < this.data.Length && i < 3; i++)
			this._RealSize++;
		this.ReadOffsets();
		return true;
	}

	public Int32 IndexOfOffset(UInt32 offset)
	{
		return Array.IndexOf(_Offsets, offset);
	}

	public UInt32 GetOffset(UInt32 index)
	{
		return this._Offsets[index];
	}

	public UInt32 Count
	{
		get { return (UInt32)this._Offsets.Length; }
	}

	public string GetStringByIndex(UInt32 index)
	{
		return ReadString(this._Offsets[index]);
	}
}
