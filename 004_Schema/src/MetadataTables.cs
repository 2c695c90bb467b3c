using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Linq;
using System.Reflection;

/// <summary>
/// Description of the .NET metadata storage.
/// </summary>
[DefaultMemberAttribute("Item")]
public class MetadataTables
{
	// offset within the original file of this header
	private long _Offset;

	// header fields
	private readonly UInt32 _dwReserved;
	private readonly Byte _MajorVersion;
	private readonly Byte _MinorVersion;
	private readonly Byte _HeapOffsetSizes;
	private readonly Byte _dwReserved2;
	private UInt64 _ValidTablesMask;
	private UInt64 _SortedTablesMask;

	// hash of present tables with number of tuples in each
	private readonly Hashtable _PresentTables;

	// logical metadata tables
	private readonly DataSet _MetaDataTables;

	// descriptive name
	private readonly string _Name;

	// file offset to present tables count list
	private long _PresentTablesOffset;

	// file offset to first table
	private long _FirstTableOffset;

	// file offset to immediately after last table
	private long _LastTableOffset;

	// header size in bytes, including the table, string, etc. counts
	private readonly UInt32 _Size;

	// each table id once, in order: ElementType also holds aliases of the same ids
	private static readonly MetadataConstants.ElementType[] TableIds = Enum.GetValues(typeof(MetadataConstants.ElementType)).Cast<MetadataConstants.ElementType>().Distinct().ToArray();


	public MetadataTables(BinaryReader Reader, string descriptiveName, MetadataConstants.ElementType[] PreserveTables)
	{
		this._Offset = Reader.BaseStream.Position;
		this._dwReserved = Reader.ReadUInt32();
		this._MajorVersion = Reader.ReadByte();
		this._MinorVersion = Reader.ReadByte();
		this._HeapOffsetSizes = Reader.ReadByte();
		this._dwReserved2 = Reader.ReadByte();
		this._ValidTablesMask = Reader.ReadUInt64();
		this._SortedTablesMask = Reader.ReadUInt64();
		this._PresentTables = new Hashtable();
		this._MetaDataTables = new DataSet(descriptiveName + " MetaData Tables");
		this._PresentTablesOffset = Reader.BaseStream.Position;
		this._Name = descriptiveName;

		// read count of rows in each table
		UInt32 num;
		foreach (MetadataConstants.ElementType table in TableIds)
		{
			if (!HasTable(table))
				continue;
			num = Reader.ReadUInt32();
			this._PresentTables[table] = num;
		}

		this._FirstTableOffset = Reader.BaseStream.Position;

		// read tables
		MetadataTable tab;
		foreach (MetadataConstants.ElementType table in TableIds)
		{
			// skip over any nonexistent table
			if (!HasTable(table))
				continue;

			// create a table of the right type
			tab = TableFactory.CreateTable(table, (UInt32)this._PresentTables[table], this);

			// either keep this table or skip it over
			if (PreserveTables != null && PreserveTables.Length > 0 &&
			    Array.IndexOf(PreserveTables, table) == -1)
			{
				// remove the bit in the mask
				ClearTableBit(table);

				// seek to the end of the table to skip it
				Reader.BaseStream.Seek(tab.ExpectedByteSize, SeekOrigin.Current);
			}
			else
			{
				if (tab == null)
					throw new NotSupportedException();

				// read table
				tab.LoadRows(Reader, this);

				// add table to data set
				this._MetaDataTables.Tables.Add(tab);
			}
		}

		this._LastTableOffset = Reader.BaseStream.Position;

		this._Size = (UInt32)(this._LastTableOffset - this._Offset);
	}

	/// <summary>
	/// The size in bytes of the entire header.
	/// </summary>
	public UInt32 Size
	{
		get { return this._Size; }
	}

	/// <summary>
	/// The size in bytes of the entire set of qualifying tables.
	/// </summary>
	public UInt32 EstimateLength
	{
		get
		{
			UInt32 ret = (UInt32)(24 + this._PresentTables.Count * 4);
			MetadataTable tab;
			foreach (MetadataConstants.ElementType table in TableIds)
			{
				if (!HasTable(table))
					continue;
				tab = GetTable(table);
				ret += tab.LiveByteSize;
			}
			return ret;
		}
	}

	/// <summary>
	/// Get a reference to any specific solo table using the handy enum value as an index.
	/// </summary>
	public MetadataTable GetTable(MetadataConstants.ElementType index)
	{
		return this._MetaDataTables.Tables[index.ToString()] as MetadataTable;
	}

	/// <summary>
	/// Return the file offset of this header.
	/// </summary>
	public long StartOffset
	{
		get { return this._Offset; }
	}

	/// <summary>
	/// Change the file offset of this header.
	/// </summary>
	public void MoveTo(long offset)
	{
		long diff = offset - this._Offset;
		if (diff == 0)
			return;
		this._Offset = this._Offset + diff;
		this._PresentTablesOffset = this._PresentTablesOffset + diff;
		this._FirstTableOffset = this._FirstTableOffset + diff;
		this._LastTableOffset = this._LastTableOffset + diff;
	}

	// check if a determined header flag is present
	public bool HasHeapFlag(MetadataConstants.HeapSizeFlags flag)
	{
		return (this._HeapOffsetSizes & (Byte)flag) != 0;
	}

	// check if there is the specified table in this header
	public bool HasTable(MetadataConstants.ElementType table)
	{
		UInt64 mask = (UInt64)1 << (Int32)table;
		return (this._ValidTablesMask & mask) != 0;
	}

	// check if the live row count of a table differs from its original row count
	public bool IsModified(MetadataConstants.ElementType type)
	{
		MetadataTable table = GetTable(type);
		return ( table != null && table.RowCount != table.LiveRowCount );
	}

	// check the bit mask to determine if the table
	// is sorted or not
	public bool IsSorted(MetadataConstants.ElementType table)
	{
		UInt64 mask = (UInt64)1 << (Int32)table;
		return (this._SortedTablesMask & mask) != 0;
	}

	// return the size in bytes of an element which references a certain
	// type of table.
	// 2 bytes are good unless the target table exists and has more rows
	public UInt32 GetRowIndexSize(MetadataConstants.ElementType table)
	{
		if (!this._PresentTables.ContainsKey(table))
			return 2;
		UInt32 num = (UInt32)this._PresentTables[table];
		if (num <= 65535)
			return 2;
		else
			return 4;
	}

	// same thing but in case of a table reference
	public UInt32 GetCodedIndexSize(MetadataConstants.ElementType[] tables)
	{
		UInt32 maxNumRows = 0;
		UInt32 cur;
		foreach (MetadataConstants.ElementType table in tables)
		{
			if (table == (MetadataConstants.ElementType)255)
				continue;
			if (this._PresentTables.ContainsKey(table))
			{
				cur = (UInt32)this._PresentTables[table];
				if (cur > maxNumRows)
					maxNumRows = cur;
			}
		}
		UInt32 rows = MetadataTables.Log2(maxNumRows);
		UInt32 ttyp = (UInt32)Math.Ceiling(Math.Log((double)tables.Length, 2));
		if ((ttyp + rows) <= 16)
			return 2;
		else
			return 4;
	}

	public UInt32 GetRowCount(MetadataConstants.ElementType type)
	{
		DataTable tab = this._MetaDataTables.Tables[type.ToString()];
		if (tab == null)
			return 0;
		return (UInt32)tab.Rows.Count;
	}

	// get a row from a table
	public DataRow GetRow(MetadataConstants.ElementType type, UInt32 rid)
	{
		DataTable table = this._MetaDataTables.Tables[type.ToString()];
		if (table == null)
			return null;

		return table.Rows[(Int32)(rid-1)];
	}

	// get a row from a table
	public DataRow FindRow(CodedToken tableRef)
	{
		DataTable table = this._MetaDataTables.Tables[tableRef.GetTable().ToString()];
		if (table == null)
			return null;
		if ((UInt64)tableRef.GetRid() > (UInt64)table.Rows.Count)
			return null;
		return table.Rows[(Int32)(tableRef.GetRid()-1)];
	}

	public object GetValue(CodedToken tableRef, string column)
	{
		DataRow row = FindRow(tableRef);
		if (row == null)
			return null;
		return row[column];
	}
	public object GetColumnValue(TypeNameKey sel)
	{
		DataRow row = FindRow(sel.TypeRef);
		if (row == null)
			return null;
		return row[sel.Name];
	}
	public bool SetColumnValue(TypeNameKey sel, object value)
	{
		DataRow row = FindRow(sel.TypeRef);
		if (row == null)
			throw new ArgumentException();
		row[sel.Name] = value;
		return true;
	}

	// for small tables, get a row by column value
	public DataRow FindRowByKey(MetadataConstants.ElementType type, CodedToken key)
	{
		DataTable table = this._MetaDataTables.Tables[type.ToString()];
		if (table == null)
			return null;
		return table.Rows.Find(key);
	}

	private static UInt32 Log2(UInt32 n)
	{
		UInt32 num = 0;
		while (n > 0)
		{
			n >>= 1;
			num++;
		}
		return num;
	}

	// sums up the live sizes of the present tables from the first table offset
	public void ValidateLayout(string name)
	{
		long expect = this._FirstTableOffset;
		MetadataTable tab;
		foreach (MetadataConstants.ElementType type in TableIds)
		{
			if (!HasTable(type))
				continue;
			tab = GetTable(type);
			expect += tab.LiveByteSize;
		}
	}

	// for debugging purposes, writes a xml description of the metadata
	public void ExportXml(string dirPath)
	{
		foreach (DataTable table in this._MetaDataTables.Tables)
		{
			table.WriteXml(dirPath + "{" + table.TableName + "}.xml");
		}
	}

	public MetadataTable CreateTable(MetadataConstants.ElementType type)
	{
		if (!HasTable(type))
			return null;
		return TableFactory.CreateTable(type, (UInt32)this._PresentTables[type], this);
	}

	// delete a completely empty heap
	// ONLY ON COMPLETELY _EMPTY_ TABLES!
	public void RemoveTable(MetadataConstants.ElementType type)
	{
		MetadataTable tab = GetTable(type);
		if (tab == null)
			return;
		if (!HasTable(type))
			return;
		UInt32 curSize = 4;
		this._FirstTableOffset = this._FirstTableOffset - curSize;
		this._PresentTables.Remove(type);
		this._MetaDataTables.Tables.Remove(tab);
		ClearTableBit(type);
	}

	// add a new table to the header
	private void SetTableBit(MetadataConstants.ElementType type)
	{
		UInt64 mask = (UInt64)1 << (Int32)type;
		this._ValidTablesMask = this._ValidTablesMask | mask;
	}

	// remove a table from the header
	private void ClearTableBit(MetadataConstants.ElementType type)
	{
		UInt64 mask = (UInt64)1 << (Int32)type;
		this._ValidTablesMask = this._ValidTablesMask & ~mask;
		this._SortedTablesMask = this._SortedTablesMask & ~mask;
	}

	// replace an existing table of the same kind with the given one.
	// this function returns the amount of space recovered in bytes
	// and is supposed to be called when no one is accessing the table...
	private int ReIndex(MetadataTable table)
	{
		if (table == null)
			return 0;
		MetadataTable empty = GetTable(table.TableKind);
		if (empty == null)
			return 0;
		int spaceRecovered = (int)(empty.LiveByteSize - table.LiveByteSize);	// calculate
		if (spaceRecovered < 0)
			return 0;
		this._MetaDataTables.Tables.Remove(empty);
		this._MetaDataTables.Tables.Add(table);
		this._PresentTables[table.TableKind] = table.LiveRowCount;
		return spaceRecovered;
	}

	// add a table after it's been filled with data
	private bool AddTable2(MetadataTable table)
	{
		if (table == null || HasTable(table.TableKind))
			return false;

		UInt32 oldSize = 4;
		this._FirstTableOffset = this._FirstTableOffset + oldSize;
		this._MetaDataTables.Tables.Add(table);
		this._PresentTables[table.TableKind] = table.LiveRowCount;
		SetTableBit(table.TableKind);
		return true;
	}

	// delete some rows
	public bool DeleteRows(MetadataConstants.ElementType type, Int32[] rows)
	{
		if (!HasTable(type) || rows == null)
			return false;
		MetadataTable table = GetTable(type);
		Int32 cur;
		for (int i = 0; i < rows.Length; i++)
		{
			cur = rows[i];
			if (cur >= table.Rows.Count)
				return false;
		}

		UInt32 oldSize = table.LiveByteSize;
		Array.Sort(rows);

		DataRow row;
		Int32 cur2;
		for (int i = rows.Length - 1; i >= 0; i--)
		{
			cur2 = rows[i];
			row = table.Rows[cur2];
			row.Delete();
		}
		table.AcceptChanges();
		this._PresentTables[table.TableKind] = table.LiveRowCount;
		UInt32 newSize = table.LiveByteSize;
		int diff = (int)(oldSize - newSize);
		if (diff < 0)
			return false;
		return true;
	}

	// rebuild the property, event and method semantics tables from the collected associations
	public Hashtable BuildPropertyAndEventMaps(NestedMap finder)
	{
		// if there are no associations or no method semantics, abort
		if (finder.GetKeys().Count == 0 || !HasTable(MetadataConstants.ElementType.MethodSemantics))
			return null;

		// data structures
		Hashtable translator = new Hashtable();

		// table creations
		MetadataTable methPropMap = TableFactory.CreateTable(MetadataConstants.ElementType.PropertyMap, 0, this);
		methPropMap.BeginLoadData();
		MetadataTable prop = TableFactory.CreateTable(MetadataConstants.ElementType.Property, 0, this);
		prop.BeginLoadData();
		UInt32 newProps = 1;
		MetadataTable methEvMap = TableFactory.CreateTable(MetadataConstants.ElementType.EventMap, 0, this);
		methEvMap.BeginLoadData();
		MetadataTable ev = TableFactory.CreateTable(MetadataConstants.ElementType.Event, 0, this);
		ev.BeginLoadData();
		UInt32 newEvents = 1;
		MetadataTable ms = TableFactory.CreateTable(MetadataConstants.ElementType.MethodSemantics, 0, this);
		ms.BeginLoadData();

		// copy the associations of every parent
		foreach (CodedToken elem in finder.GetKeys())
		{
			bool addedMapToProp = false;
			bool addedMapToEv = false;
			Hashtable assocMethods = finder.GetBucket(elem);

			foreach (HasSemanticsToken assoc in assocMethods.Keys)
			{
				DataRow assocRow = FindRow(assoc);
				if (assocRow == null)
					return null;
				UInt32 tmpRid = 0;
				if (assoc.GetTable() == MetadataConstants.ElementType.Property)
				{
					// copy old association
					prop.ImportRow(assocRow);

					// add new mapping entity
					if (!addedMapToProp)
					{
						DataRow methPropRow = methPropMap.NewRow();
						methPropRow["Parent"] = elem;
						methPropRow["PropertyList"] = new CodedToken(MetadataConstants.ElementType.Property, newProps);
						methPropMap.Rows.Add(methPropRow);
						addedMapToProp = true;
					}

					// update rid
					tmpRid = newProps++;
				}
				else if (assoc.GetTable() == MetadataConstants.ElementType.Event)
				{
					// copy old association
					ev.ImportRow(assocRow);

					// add new mapping entity
					if (!addedMapToEv)
					{
						DataRow methEvRow = methEvMap.NewRow();
						methEvRow["Parent"] = elem;
						methEvRow["EventList"] = new CodedToken(MetadataConstants.ElementType.Event, newEvents);
						methEvMap.Rows.Add(methEvRow);
						addedMapToEv = true;
					}

					// update rid
					tmpRid = newEvents++;
				}

				// update the translation hash
				translator[new CodedToken(assoc.GetTable(), assoc.GetRid())] = new CodedToken(assoc.GetTable(), tmpRid);

				// copy method semantics rows
				ArrayList methods = assocMethods[assoc] as ArrayList;
				foreach (CodedToken method in methods)
				{
					DataRow oldMethRow = FindRowByKey(MetadataConstants.ElementType.MethodSemantics, method);
					if (oldMethRow == null)
						return null;
					DataRow newMethRow = ms.NewRow();
					newMethRow["Semantics"] = oldMethRow["Semantics"];
					newMethRow["Method"] = method;
					newMethRow["Association"] = new HasSemanticsToken(assoc.GetTable(), tmpRid);

					// add row
					ms.Rows.Add(newMethRow);
				}
			}
		}

		// end tables loading process
		methPropMap.EndLoadData();
		prop.EndLoadData();
		methEvMap.EndLoadData();
		ev.EndLoadData();
		ms.EndLoadData();

		// non-empty tables should ovewrite existing tables, while empty ones should be deleted
		if (prop.Rows.Count > 0)
		{
			ReIndex(prop);
			ReIndex(methPropMap);
		}
		else
		{
			RemoveTable(MetadataConstants.ElementType.Property);
			RemoveTable(MetadataConstants.ElementType.PropertyMap);
		}

		if (ev.Rows.Count > 0)
		{
			ReIndex(ev);
			ReIndex(methEvMap);
		}
		else
		{
			RemoveTable(MetadataConstants.ElementType.Event);
			RemoveTable(MetadataConstants.ElementType.EventMap);
		}

		// overwrite existing MethodSemantics
		ReIndex(ms);

		ResolveCustomAttributes(translator);

		return translator;
	}

	// this method takes properties and events moves from a table to another
	// and sets the Parent column in CustomAttributes accordingly
	// IN PLACE! OPERATES ON AN EXISTING TABLE
	private void ResolveCustomAttributes(Hashtable translator)
	{
		if (!HasTable(MetadataConstants.ElementType.CustomAttribute))
			return;
		MetadataTable customAttrib = GetTable(MetadataConstants.ElementType.CustomAttribute);

		foreach (DataRow row in customAttrib.Rows)
		{
			HasCustomAttributeToken current = row["Parent"] as HasCustomAttributeToken;
			if (current == null)
				continue;

			// if there are properties and events for this method
			// maintain what has to be maintained and destroy the rest
			if (current.GetTable() == MetadataConstants.ElementType.Property ||
			    current.GetTable() == MetadataConstants.ElementType.Event)
			{
				CodedToken tranPair = new CodedToken(current.GetTable(), current.GetRid());
				if (translator.ContainsKey(tranPair))
					row["Parent"] = new HasCustomAttributeToken(translator[tranPair] as CodedToken);
				else
					row.Delete();
				continue;
			}
		}
		customAttrib.AcceptChanges();
	}

	public void RemoveOrphanParents()
	{
		if (!HasTable(MetadataConstants.ElementType.CustomAttribute))
			return;
		MetadataTable customAttrib = GetTable(MetadataConstants.ElementType.CustomAttribute);

		HasCustomAttributeToken current;
		DataTable tmp;
		foreach (DataRow row in customAttrib.Rows)
		{
			current = row["Parent"] as HasCustomAttributeToken;

			// save calories and delete!
			tmp = this._MetaDataTables.Tables[current.GetTable().ToString()];
			if (tmp == null || (UInt64)current.GetRid() > (UInt64)tmp.Rows.Count)
			{
				row.Delete();
				continue;
			}
		}
		customAttrib.AcceptChanges();
	}

	// add new method overrides

	public bool AddMethodOverrides(MethodOverride[] overrides, uint tableSpaceThreshold)
	{
		if (overrides == null || overrides.Length == 0)
			return true;

		// open or create MethodImpl table
		MetadataTable methodDef = null;
		bool writeBack = !HasTable(MetadataConstants.ElementType.MethodImpl);
		UInt32 oldTableSize = 0;
		if (writeBack)
			methodDef = TableFactory.CreateTable(MetadataConstants.ElementType.MethodImpl, (UInt32)overrides.Length, this);
		else
		{
			methodDef = this._MetaDataTables.Tables[MetadataConstants.ElementType.MethodImpl.ToString()] as MetadataTable;
			oldTableSize = methodDef.LiveByteSize;
		}
		if (methodDef == null)
			return false;
		methodDef.BeginLoadData();

		// add
		DataRow row;
		Int32 curIndex;
		foreach (MethodOverride info in overrides)
		{
			row = methodDef.NewRow();
			row["Class"] = info.Class();
			row["MethodBody"] = new MethodDefOrRefToken(info.MethodBody().GetTable(), info.MethodBody().GetRid());
			row["MethodDeclaration"] = new MethodDefOrRefToken(info.MethodDeclaration().GetTable(), info.MethodDeclaration().GetRid());

			// keep sorted
			curIndex = 0;
			foreach (DataRow curRow in methodDef.Rows)
			{
				CodedToken first = curRow["Class"] as CodedToken;
				MethodDefOrRefToken second = curRow["MethodBody"] as MethodDefOrRefToken;
				if ( first.CompareTo(info.Class()) > 0 && second.CompareTo(info.MethodBody()) > 0 )
					break;
				curIndex++;
			}

			methodDef.Rows.InsertAt(row, curIndex);
		}
		methodDef.EndLoadData();

		// new table
		if (writeBack)
		{
			// not enough space
			if (methodDef.LiveByteSize + 4 > tableSpaceThreshold)
				return false;

			// add the validity bit + table size std. to memory
			return AddTable2(methodDef);
		}

		// or existing table
		else
		{
			// not enough space
			if ((methodDef.LiveByteSize - oldTableSize) > tableSpaceThreshold)
				return false;

			// overwrite existing table size std. to memory
			this._PresentTables[methodDef.TableKind] = methodDef.LiveRowCount;
			return true;
		}
	}

	// write metadata into file

	public bool Save(BinaryWriter Writer)
	{
		ValidateLayout(this._Name + " WriteModifications");

		Writer.BaseStream.Seek(this._Offset, SeekOrigin.Begin);
		Writer.Write(_dwReserved);
		Writer.Write(_MajorVersion);
		Writer.Write(_MinorVersion);
		Writer.Write(_HeapOffsetSizes);
		Writer.Write(_dwReserved2);
		Writer.Write(_ValidTablesMask);
		Writer.Write(_SortedTablesMask);

		MetadataTable curHeap;

		// write LIST of tables number of rows
		foreach (MetadataConstants.ElementType type in TableIds)
		{
			if (!HasTable(type))
				continue;
			curHeap = GetTable(type);
			if (curHeap == null) return false;

			Writer.Write(curHeap.LiveRowCount);
		}

		MetadataTable tab;

		// write TABLES
		foreach (MetadataConstants.ElementType type in TableIds)
		{
			if (!HasTable(type))
				continue;
			tab = GetTable(type);
			tab.SaveRows(Writer, this);
		}
		Writer.Flush();
		return true;
	}

}
