using System;
using System.IO;
using ET = MetadataConstants.ElementType;

/// <summary>
/// Prints what BrilaZo.MetaData reads from an assembly: the table row counts, the types,
/// and the signature and decoded IL of the methods (of one type, when a second argument names it).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: MetaDataDump <assembly> [type name]");
			return 1;
		}

		ManagedImage image = new ManagedImage(args[0]);
		MetadataRoot metadata = image.Metadata;
		MetadataTables tables = metadata.Tables;
		// ElementType names the table ids with element type names too, so the labels are written here
		foreach (var (name, id) in new[] { ("TypeDef", ET.TypeDef), ("TypeRef", ET.TypeRef), ("Field", ET.Field), ("MethodDef", ET.MethodDef),
			("MemberRef", ET.MemberRef), ("CustomAttribute", ET.CustomAttribute), ("TypeSpec", ET.TypeSpec), ("AssemblyRef", ET.AssemblyRef) })
			Console.WriteLine("{0,-16} {1} rows", name, tables.GetRowCount(id));

		using (BinaryReader reader = new BinaryReader(File.OpenRead(args[0])))
		{
			uint types = tables.GetRowCount(ET.TypeDef);
			for (uint type = 1; type <= types; type++)
			{
				CodedToken typeToken = new CodedToken(ET.TypeDef, type);
				string typeName = metadata.GetTypeName(typeToken);
				Console.WriteLine("type " + typeName);
				if (args.Length > 1 && args[1] != typeName)
					continue;

				uint first = ((CodedToken)tables.GetRow(ET.TypeDef, type)["MethodList"]).GetRid();
				uint end = type < types ? ((CodedToken)tables.GetRow(ET.TypeDef, type + 1)["MethodList"]).GetRid() : tables.GetRowCount(ET.MethodDef) + 1;
				for (uint method = first; method < end; method++)
					DumpMethod(image, reader, new MemberResolver(metadata, typeToken), new CodedToken(ET.MethodDef, method));
			}
		}
		return 0;
	}

	private static void DumpMethod(ManagedImage image, BinaryReader reader, MemberResolver resolver, CodedToken method)
	{
		MetadataRoot metadata = image.Metadata;
		resolver.SetRootType(method);
		SignatureFormatter formatter = new SignatureFormatter();
		metadata.ResolveSignature(method, resolver).Accept(formatter);
		Console.WriteLine("  " + metadata.GetTypeName(method) + formatter);

		uint rva = (uint)metadata.Tables.GetRow(ET.MethodDef, method.GetRid())["RVA"];
		if (rva == 0)
			return;
		reader.BaseStream.Seek(image.RvaToFileOffset(rva), SeekOrigin.Begin);
		bool tiny = (reader.ReadByte() & 3) == 2;
		reader.BaseStream.Seek(-1, SeekOrigin.Current);
		MethodBody body = tiny ? (MethodBody)new TinyMethodBody(reader) : new FatMethodBody(reader);
		reader.BaseStream.Seek(body.Offset(), SeekOrigin.Begin);
		foreach (OpCodeInstruction instruction in new InstructionDecoder().Decode(reader.ReadBytes((int)body.Size())))
			Console.WriteLine("    " + instruction.ToText() + Describe(metadata, instruction));
	}

	// the member or string an instruction refers to
	private static string Describe(MetadataRoot metadata, OpCodeInstruction instruction)
	{
		CodedToken token = instruction is InlineMethodInstruction ? ((InlineMethodInstruction)instruction).GetToken()
			: instruction is FieldInstruction ? ((FieldInstruction)instruction).GetToken()
			: instruction is InlineTypeInstruction ? ((InlineTypeInstruction)instruction).GetToken() : null;
		if (token != null)
			return "  // " + metadata.GetTypeName(token);
		InlineStringInstruction text = instruction as InlineStringInstruction;
		if (text != null)
			return "  // \"" + metadata.UserStrings.GetUserString((uint)metadata.UserStrings.IndexOfOffset(text.GetStringIndex())) + "\"";
		return string.Empty;
	}
}
