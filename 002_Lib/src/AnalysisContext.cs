using System;
using System.Collections;
using System.IO;
using Table = MetadataConstants.ElementType;

/// <summary>
/// A module loaded for analysis: its metadata, read through BrilaZo.MetaData.
/// </summary>
public class AnalysisContext
{
	private string fileName;
	private ManagedImage image;

	public enum MemberFilter
	{
		All,
	}

	public void Load(ModuleLoader loader)
	{
		this.fileName = loader.GetPath();
		this.image = new ManagedImage(this.fileName);
		if (this.image.Metadata == null || this.image.Metadata.Tables == null)
		{
			throw new BadImageFormatException(this.fileName);
		}
	}

	public string GetFileName()
	{
		return fileName;
	}

	private MetadataRoot Metadata
	{
		get { return image.Metadata; }
	}

	private MemberRef[] GetRows(Table table, uint first, uint end)
	{
		ArrayList list = new ArrayList();
		for (uint rid = first; rid < end; rid++)
		{
			list.Add(new MemberRef(new CodedToken(table, rid)));
		}
		return (MemberRef[])list.ToArray(typeof(MemberRef));
	}

	public MemberRef[] GetTypes()
	{
		return GetRows(Table.TypeDef, 1, Metadata.Tables.GetRowCount(Table.TypeDef) + 1);
	}

	// the rows of a member list column of a type: from its own value to the next type's
	private void GetMemberBounds(uint type, string column, Table table, out uint first, out uint end)
	{
		first = ((CodedToken)Metadata.Tables.GetRow(Table.TypeDef, type)[column]).GetRid();
		end = type < Metadata.Tables.GetRowCount(Table.TypeDef)
			? ((CodedToken)Metadata.Tables.GetRow(Table.TypeDef, type + 1)[column]).GetRid()
			: Metadata.Tables.GetRowCount(table) + 1;
	}

	private MemberRef[] GetMemberRange(uint type, string column, Table table)
	{
		uint first, end;
		GetMemberBounds(type, column, table, out first, out end);
		return GetRows(table, first, end);
	}

	public MemberRef[] GetMembers(MemberRef type, MemberFilter filter)
	{
		ArrayList list = new ArrayList(GetMemberRange(type.GetToken().GetRid(), "FieldList", Table.Field));
		list.AddRange(GetMemberRange(type.GetToken().GetRid(), "MethodList", Table.MethodDef));
		return (MemberRef[])list.ToArray(typeof(MemberRef));
	}

	public string GetTypeName(CodedToken token)
	{
		return Metadata.GetTypeName(token);
	}

	public string GetTypeName(MemberRef type)
	{
		return GetTypeName(type.GetToken());
	}

	public string GetMemberName(MemberRef member)
	{
		return member == null ? string.Empty : GetTypeName(member.GetToken());
	}

	public MemberRef GetDeclaringType(MemberRef member)
	{
		CodedToken token = member.GetToken();
		if (token.GetTable() == Table.MemberRef)
		{
			return new MemberRef((CodedToken)Metadata.Tables.FindRow(token)["Class"]);
		}
		string column = token.GetTable() == Table.Field ? "FieldList" : "MethodList";
		uint count = Metadata.Tables.GetRowCount(Table.TypeDef);
		for (uint type = 1; type <= count; type++)
		{
			uint first, end;
			GetMemberBounds(type, column, token.GetTable(), out first, out end);
			if (token.GetRid() >= first && token.GetRid() < end)
			{
				return new MemberRef(new CodedToken(Table.TypeDef, type));
			}
		}
		return null;
	}

	/// <summary>
	/// The member references to a method of a type in a referenced assembly.
	/// </summary>
	public MemberRef[] GetReferencedMethods(string assemblyName, string typeName, string methodName)
	{
		ArrayList list = new ArrayList();
		uint count = Metadata.Tables.GetRowCount(Table.MemberRef);
		for (uint rid = 1; rid <= count; rid++)
		{
			CodedToken token = new CodedToken(Table.MemberRef, rid);
			CodedToken type = (CodedToken)Metadata.Tables.FindRow(token)["Class"];
			if (type.GetTable() != Table.TypeRef || GetTypeName(token) != methodName || GetTypeName(type) != typeName)
			{
				continue;
			}
			CodedToken scope = Metadata.Tables.FindRow(type)["ResolutionScope"] as CodedToken;
			if (scope != null && scope.GetTable() == Table.AssemblyRef && GetTypeName(scope) == assemblyName)
			{
				list.Add(new MemberRef(token));
			}
		}
		return (MemberRef[])list.ToArray(typeof(MemberRef));
	}

	/// <summary>
	/// The modules and files that the module references.
	/// </summary>
	public MemberRef[] GetReferencedFiles()
	{
		// SzArray is the ModuleRef table's id (0x1A) in MetadataConstants.ElementType
		ArrayList list = new ArrayList(GetRows(Table.SzArray, 1, Metadata.Tables.GetRowCount(Table.SzArray) + 1));
		list.AddRange(GetRows(Table.File, 1, Metadata.Tables.GetRowCount(Table.File) + 1));
		return (MemberRef[])list.ToArray(typeof(MemberRef));
	}

	public CallSite ReadMethodInfo(MemberRef method)
	{
		MemberResolver resolver = new MemberResolver(Metadata, new CodedToken(Table.TypeDef, 1));
		return new CallSite(Metadata.ResolveSignature(method.GetToken(), resolver) as MethodSignature);
	}

	/// <summary>
	/// The method a call instruction calls: the generic method of a method spec, else its own token.
	/// </summary>
	public MemberRef GetCalledMethod(InlineMethodInstruction call)
	{
		CodedToken token = call.GetToken();
		return new MemberRef(token.GetTable() == Table.MethodSpec ? (CodedToken)Metadata.Tables.FindRow(token)["Method"] : token);
	}

	/// <summary>
	/// The text of an instruction's operand: a string, a type's name, a field's name, or the type of a called method.
	/// </summary>
	public string GetOperandText(OpCodeInstruction instruction)
	{
		InlineStringInstruction text = instruction as InlineStringInstruction;
		if (text != null)
			return Metadata.UserStrings.GetUserString((uint)Metadata.UserStrings.IndexOfOffset(text.GetStringIndex()));
		if (instruction is InlineMethodInstruction)
			return GetMemberName(GetDeclaringType(GetCalledMethod((InlineMethodInstruction)instruction)));
		if (instruction is FieldInstruction)
			return GetTypeName(((FieldInstruction)instruction).GetToken());
		if (instruction is InlineTypeInstruction)
			return GetTypeOperandText(((InlineTypeInstruction)instruction).GetToken());
		if (instruction is InlineTokInstruction)
			return GetTypeOperandText(((InlineTokInstruction)instruction).GetToken());
		return null;
	}

	/// <summary>
	/// A defined or referenced type's name as "Namespace,Name", the form the resource analyzer splits.
	/// </summary>
	private string GetTypeOperandText(CodedToken token)
	{
		string name = GetTypeName(token);
		int dot = name.LastIndexOf('.');
		if (dot < 0 || (token.GetTable() != Table.TypeDef && token.GetTable() != Table.TypeRef))
			return name;
		return name.Substring(0, dot) + "," + name.Substring(dot + 1);
	}

	/// <summary>
	/// The IL of a method defined in the module, or null when it has none.
	/// </summary>
	public byte[] ReadMethodBody(MemberRef member, BinaryReader reader)
	{
		if (member.GetKind() != AttributeKind.Kind.MethodDef)
		{
			return null;
		}
		uint rva = (uint)Metadata.Tables.FindRow(member.GetToken())["RVA"];
		if (rva == 0)
		{
			return null;
		}
		reader.BaseStream.Seek(image.RvaToFileOffset(rva), SeekOrigin.Begin);
		bool tiny = (reader.ReadByte() & 3) == 2;
		reader.BaseStream.Seek(-1, SeekOrigin.Current);
		MethodBody body = tiny ? (MethodBody)new TinyMethodBody(reader) : new FatMethodBody(reader);
		reader.BaseStream.Seek(body.Offset(), SeekOrigin.Begin);
		return reader.ReadBytes((int)body.Size());
	}
}

public class ModuleLoader
{
	private readonly string path;
	private readonly AnalysisContext context = new AnalysisContext();

	public ModuleLoader(string path)
	{
		this.path = path;
	}

	public string GetPath()
	{
		return path;
	}

	public AnalysisContext GetContext()
	{
		return context;
	}
}
