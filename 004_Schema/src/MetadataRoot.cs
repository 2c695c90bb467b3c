using System;
using System.Collections;
using System.Data;
using System.IO;

/// <summary>
/// The metadata root of a managed image: the header, the stream headers, the four heaps and the tables,
/// all read when it is built, from a reader placed at the "BSJB" signature.
/// </summary>
public class MetadataRoot
{
	private readonly ManagedImage image;
	private readonly MetadataHeader header;
	private readonly StreamHeader[] streams;
	private readonly MetadataTables tables;
	private readonly StringHeap strings;
	private readonly BlobHeap blobs;
	private readonly GuidHeap guids;
	private readonly UserStringHeap userStrings;
	private MemberResolver defaultScope;

	public MetadataRoot(ManagedImage image, BinaryReader reader) : this(image, reader, null)
	{}

	public MetadataRoot(ManagedImage image, BinaryReader reader, MetadataConstants.ElementType[] keepTables)
	{
		this.image = image;
		long root = reader.BaseStream.Position;
		header = new MetadataHeader(reader);
		streams = new StreamHeader[header.StreamCount()];
		for (int i = 0; i < streams.Length; i++)
			streams[i] = new StreamHeader(reader);

		foreach (StreamHeader stream in streams)
		{
			reader.BaseStream.Seek(root + stream.Offset(), SeekOrigin.Begin);
			switch (stream.Name())
			{
				case MetadataConstants.TablesStreamName:
					tables = new MetadataTables(reader, image == null ? string.Empty : image.FilePath, keepTables);
					break;
				case MetadataConstants.StringsStreamName:
					strings = new StringHeap(reader, stream);
					break;
				case MetadataConstants.BlobStreamName:
					blobs = new BlobHeap(reader, stream);
					break;
				case MetadataConstants.GuidStreamName:
					guids = new GuidHeap(reader, stream);
					break;
				case MetadataConstants.UserStringsStreamName:
					userStrings = new UserStringHeap(reader, stream);
					break;
			}
		}
	}

	public ManagedImage Image { get { return image; } }
	public MetadataHeader Header { get { return header; } }
	public StreamHeader[] Streams { get { return streams; } }
	public MetadataTables Tables { get { return tables; } }
	public StringHeap Strings { get { return strings; } }
	public BlobHeap Blobs { get { return blobs; } }
	public GuidHeap Guids { get { return guids; } }
	public UserStringHeap UserStrings { get { return userStrings; } }

	/// <summary>
	/// The name of a row: namespace and name of types (nested types after their enclosing type and a dot),
	/// the text of a type spec, else the Name column.
	/// </summary>
	public string GetTypeName(CodedToken token)
	{
		DataRow row = token == null || tables == null ? null : tables.FindRow(token);
		if (row == null)
			return token == null ? string.Empty : token.ToString();

		switch (token.GetTable())
		{
			case MetadataConstants.ElementType.TypeDef:
				DataRow nesting = tables.FindRowByKey(MetadataConstants.ElementType.Reserved7, new CodedToken(token.GetTable(), token.GetRid()));
				if (nesting != null)
					return GetTypeName(nesting["EnclosingClass"] as CodedToken) + "." + strings.ReadString((uint)row["TypeName"]);
				return JoinName(row["TypeNamespace"], row["TypeName"]);
			case MetadataConstants.ElementType.TypeRef:
				CodedToken scope = row["ResolutionScope"] as CodedToken;
				if (scope != null && scope.GetTable() == MetadataConstants.ElementType.TypeRef)
					return GetTypeName(scope) + "." + strings.ReadString((uint)row["TypeName"]);
				return JoinName(row["TypeNamespace"], row["TypeName"]);
			case MetadataConstants.ElementType.ExportedType:
				return JoinName(row["TypeNamespace"], row["TypeName"]);
			case MetadataConstants.ElementType.TypeSpec:
				if (defaultScope == null)
					defaultScope = new MemberResolver(this, new CodedToken(MetadataConstants.ElementType.TypeDef, 1));
				return ResolveSignature(token, defaultScope).ToString();
		}
		return row.Table.Columns.Contains("Name") ? strings.ReadString((uint)row["Name"]) : token.ToString();
	}

	private string JoinName(object space, object name)
	{
		string prefix = strings.ReadString((uint)space);
		return (prefix.Length > 0 ? prefix + "." : string.Empty) + strings.ReadString((uint)name);
	}

	/// <summary>
	/// The type name with the assembly of a referenced type in brackets before it.
	/// </summary>
	public string GetQualifiedTypeName(CodedToken token)
	{
		DataRow row = token != null && token.GetTable() == MetadataConstants.ElementType.TypeRef ? tables.FindRow(token) : null;
		CodedToken scope = row == null ? null : row["ResolutionScope"] as CodedToken;
		if (scope != null && scope.GetTable() == MetadataConstants.ElementType.AssemblyRef)
			return "[" + GetTypeName(scope) + "]" + GetTypeName(token);
		return GetTypeName(token);
	}

	/// <summary>
	/// The type name with its generic arity written out as parameters.
	/// </summary>
	public string ConvertNameType(CodedToken token)
	{
		return SignatureFormatter.GetFullTypeName(this, token);
	}

	/// <summary>
	/// The GenericParam rows of a type or method, in their order.
	/// </summary>
	public CodedToken[] GetGenericParameters(CodedToken owner)
	{
		ArrayList found = new ArrayList();
		MetadataTable table = owner == null || tables == null ? null : tables.GetTable(MetadataConstants.ElementType.GenericParam);
		for (int i = 0; table != null && i < table.Rows.Count; i++)
		{
			CodedToken current = table.Rows[i]["Owner"] as CodedToken;
			if (current.GetTable() == owner.GetTable() && current.GetRid() == owner.GetRid())
				found.Add(new CodedToken(MetadataConstants.ElementType.GenericParam, (uint)i + 1));
		}
		return (CodedToken[])found.ToArray(typeof(CodedToken));
	}

	/// <summary>
	/// Decodes the signature blob of a row: a method, member reference, field, property, stand-alone signature,
	/// type spec, method spec or permission set.
	/// </summary>
	public BlobEntry ResolveSignature(CodedToken token, MemberResolver resolver)
	{
		DataRow row = token == null || tables == null ? null : tables.FindRow(token);
		if (row == null)
			return null;

		switch (token.GetTable())
		{
			case MetadataConstants.ElementType.MethodDef:
				return new MethodSignature(this, resolver, ReadBlob(row["Signature"]));
			case MetadataConstants.ElementType.MemberRef:
			case MetadataConstants.ElementType.Field:
				byte[] member = ReadBlob(row["Signature"]);
				if (member.Length > 0 && member[0] == (byte)MetadataConstants.CallingConventionKind.Unmanaged)
					return new FieldSignature(this, resolver, member);
				return new MethodSignature(this, resolver, member);
			case MetadataConstants.ElementType.Property:
				return new PropertySignature(this, resolver, ReadBlob(row["Type"]));
			case MetadataConstants.ElementType.StandAloneSig:
				byte[] local = ReadBlob(row["Signature"]);
				if (local.Length > 0 && local[0] == (byte)MetadataConstants.CallingConventionKind.LocalSig)
					return new LocalsSignature(this, resolver, local);
				return new MethodSignature(this, resolver, local);
			case MetadataConstants.ElementType.TypeSpec:
				return new TypeSpecSignature(this, resolver, ReadBlob(row["Signature"]));
			case MetadataConstants.ElementType.MethodSpec:
				return new TypeListSignature(this, resolver, ReadBlob(row["Instantiation"]));
			case MetadataConstants.ElementType.DeclSecurity:
				return new DeclSecurity(this, resolver, ReadBlob(row["PermissionSet"]));
		}
		return null;
	}

	private byte[] ReadBlob(object offset)
	{
		return blobs.ReadBlob((uint)offset);
	}
}
