using System;
using System.IO;
using System.Reflection;
using System.Collections;

/// <summary>
/// Description of a #GUID heap.
/// </summary>
[DefaultMemberAttribute("Item")]
public class GuidHeap : MetadataHeap
{
	private Guid[] _Guids;

	public GuidHeap(BinaryReader Reader, StreamHeader streamHeader) : base(Reader, streamHeader)
	{
		ReadGuids();
	}

	private void ReadGuids()
	{
		ArrayList res = new ArrayList();
		int begin = 0;
		int n = 0;
		byte[] block = new byte[16];
		for (; n < this.data.Length; n++)
		{
			if (n - begin == 16 || n == (this.data.Length-1))
			{
				Array.Copy(this.data, begin, block, 0, 16);
				Guid found = new Guid(block);
				res.Add(found);
				begin = n;
			}
		}
		this._Guids = (Guid[])res.ToArray(typeof(Guid));
	}

	public Guid GetGuid(UInt32 offset)
	{
		if ((UInt64)offset >= (UInt64)this._Guids.Length)
			return Guid.Empty;
		return this._Guids[offset];
	}

	public UInt32 Count
	{
		get { return (UInt32)this._Guids.Length; }
	}

}
