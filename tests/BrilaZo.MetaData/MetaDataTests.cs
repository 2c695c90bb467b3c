using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using Xunit;
using ET = MetadataConstants.ElementType;

public class MetaDataTests
{
    private static CodedToken Token(ET table, uint rid)
    {
        return new CodedToken(table, rid);
    }

    // the row of a table with the given name
    private static CodedToken Find(MetadataRoot metadata, ET table, string name)
    {
        for (uint rid = 1; rid <= metadata.Tables.GetRowCount(table); rid++)
            if (metadata.GetTypeName(Token(table, rid)) == name)
                return Token(table, rid);
        throw new ArgumentException(name);
    }

    private static string Format(MetadataRoot metadata, CodedToken token)
    {
        var resolver = new MemberResolver(metadata, Token(ET.TypeDef, 2));
        if (token.GetTable() == ET.MethodDef)
            resolver.SetRootType(token);
        var formatter = new SignatureFormatter();
        metadata.ResolveSignature(token, resolver).Accept(formatter);
        return formatter.ToString();
    }

    private static MethodBody ReadBody(ManagedImage image, BinaryReader reader, string method)
    {
        uint rva = (uint)image.Metadata.Tables.FindRow(Find(image.Metadata, ET.MethodDef, method))["RVA"];
        reader.BaseStream.Seek(image.RvaToFileOffset(rva), SeekOrigin.Begin);
        bool tiny = (reader.ReadByte() & 3) == 2;
        reader.BaseStream.Seek(-1, SeekOrigin.Current);
        return tiny ? (MethodBody)new TinyMethodBody(reader) : new FatMethodBody(reader);
    }

    private static OpCodeInstruction[] Decode(ManagedImage image, string method)
    {
        using (var reader = new BinaryReader(File.OpenRead(image.FilePath)))
        {
            MethodBody body = ReadBody(image, reader, method);
            reader.BaseStream.Seek(body.Offset(), SeekOrigin.Begin);
            return new InstructionDecoder().Decode(reader.ReadBytes((int)body.Size()));
        }
    }

    [Fact]
    public void OpensPe32AndPe32PlusImages()
    {
        foreach (string path in new[] { SampleAssembly.Pe32, SampleAssembly.Pe32Plus })
        {
            var image = new ManagedImage(path);
            Assert.Equal(4u, image.Metadata.Tables.GetRowCount(ET.TypeDef));
            Assert.Equal(15u, image.Metadata.Tables.GetRowCount(ET.MethodDef));
            Assert.Equal("Sample.Box`1.Inner", image.Metadata.GetTypeName(Token(ET.TypeDef, 3)));
            uint rva = (uint)image.Metadata.Tables.FindRow(Find(image.Metadata, ET.MethodDef, "Add"))["RVA"];
            Assert.Equal(0x12, File.ReadAllBytes(path)[image.RvaToFileOffset(rva)]); // tiny header of 4 code bytes
        }

        var filtered = new ManagedImage(SampleAssembly.Pe32, false);
        Assert.Null(filtered.Metadata);
        Assert.True(filtered.LoadFilteredMetadata(new[] { ET.TypeDef }));
        Assert.Equal(4u, filtered.Metadata.Tables.GetRowCount(ET.TypeDef));
        Assert.Equal(0u, filtered.Metadata.Tables.GetRowCount(ET.MethodDef));
    }

    [Fact]
    public void ReadsTablesAndHeaps()
    {
        MetadataRoot metadata = new ManagedImage(SampleAssembly.Pe32).Metadata;
        MetadataTables tables = metadata.Tables;
        CodedToken add = Find(metadata, ET.MethodDef, "Add");
        Assert.Same(tables.GetRow(ET.MethodDef, add.GetRid()), tables.FindRow(add));
        Assert.Equal(new byte[] { 0x00, 0x02, 0x08, 0x08, 0x08 }, metadata.Blobs.ReadBlob((uint)tables.GetValue(add, "Signature")));
        Assert.Null(tables.FindRow(Token(ET.MethodDef, 16)));
        Assert.Equal(Token(ET.TypeDef, 2), tables.FindRowByKey(ET.Reserved7, Token(ET.TypeDef, 3))["EnclosingClass"]);

        // every string whole and without its terminator, the last one too
        StringHeap strings = metadata.Strings;
        string[] all = strings.GetAllStrings();
        Assert.Equal(strings.Count, (uint)all.Length);
        Assert.Contains("Add", all);
        Assert.Equal(strings.ReadString(strings.GetOffset(strings.Count - 1)), all.Last());
        Assert.NotEqual(string.Empty, all.Last());

        UserStringHeap userStrings = metadata.UserStrings;
        Assert.Contains("hello", Enumerable.Range(0, (int)userStrings.Count).Select(i => userStrings.GetUserString((uint)i)));
        Assert.NotEqual(Guid.Empty, metadata.Guids.GetGuid(0));

        string dir = Path.Combine(Path.GetTempPath(), "brilazo-metadata-xml" + Path.DirectorySeparatorChar);
        Directory.CreateDirectory(dir);
        tables.ExportXml(dir);
        string xml = File.ReadAllText(dir + "{" + tables.GetTable(ET.TypeDef).TableName + "}.xml");
        Assert.Equal(4, xml.Split(new[] { "<TypeName>" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void SavesChangesAndReloads()
    {
        string copy = Path.GetTempFileName();
        File.Copy(SampleAssembly.Pe32, copy, true);
        var image = new ManagedImage(copy);
        MetadataTables tables = image.Metadata.Tables;
        StringHeap strings = image.Metadata.Strings;
        using (var writer = new BinaryWriter(File.Open(copy, FileMode.Open, FileAccess.ReadWrite)))
        {
            Assert.True(tables.Save(writer));
            Assert.True(strings.WriteStrings(strings.GetAllStrings()) && strings.WriteTo(writer));
        }
        Assert.Equal(File.ReadAllBytes(SampleAssembly.Pe32), File.ReadAllBytes(copy));

        // keep the property only: the event, its map and its methods' semantics go
        var map = new NestedMap();
        foreach (DataRow row in tables.GetTable(ET.MethodSemantics).Rows)
            if (((CodedToken)row["Association"]).GetTable() == ET.Property)
                map.Add(Token(ET.TypeDef, 2), (HasSemanticsToken)row["Association"], (CodedToken)row["Method"]);
        Assert.Single(tables.BuildPropertyAndEventMaps(map).Keys);
        Assert.True(tables.DeleteRows(ET.CustomAttribute, new[] { 0 }));
        tables.RemoveOrphanParents();
        Assert.True(tables.AddMethodOverrides(new[] { new MethodOverride(Token(ET.TypeDef, 2), Find(image.Metadata, ET.MethodDef, "Add"), Token(ET.MemberRef, 1)) }, 100));
        CodedToken big = Find(image.Metadata, ET.MethodDef, "Big");
        Assert.True(image.Metadata.Blobs.WriteBlob((uint)tables.FindRow(big)["Signature"], new byte[] { 0x00, 0x00, 0x08 }));
        using (var writer = new BinaryWriter(File.Open(copy, FileMode.Open, FileAccess.ReadWrite)))
        {
            Assert.True(tables.Save(writer));
            Assert.True(image.Metadata.Blobs.WriteTo(writer));
        }

        MetadataRoot reloaded = new ManagedImage(copy).Metadata;
        Assert.Equal(tables.GetRowCount(ET.CustomAttribute), reloaded.Tables.GetRowCount(ET.CustomAttribute));
        Assert.Equal(8u, reloaded.Tables.GetRowCount(ET.CustomAttribute));
        Assert.False(reloaded.Tables.HasTable(ET.Event));
        Assert.Equal(2u, reloaded.Tables.GetRowCount(ET.MethodSemantics));
        Assert.Equal(1u, reloaded.Tables.GetRowCount(ET.MethodImpl));
        Assert.Equal("() : Int32", Format(reloaded, big));
        Assert.Equal("Sample.Box`1.Inner", reloaded.GetTypeName(Token(ET.TypeDef, 3)));
    }

    [Fact]
    public void SavesAfterDeleteRowsAcrossAnIndexSize()
    {
        // 2048 fields make HasCustomAttribute indexes 4 bytes wide, 2047 make them 2
        string fields = string.Concat(Enumerable.Range(0, 2048).Select(i => "public int f" + i + ";"));
        string path = SampleAssembly.Compile("many-fields.dll", "",
            "public class MarkAttribute : System.Attribute {} [Mark] public class Many { " + fields + " }");
        var image = new ManagedImage(path);
        MetadataTables tables = image.Metadata.Tables;
        Assert.True(tables.DeleteRows(ET.Field, new[] { 2047 }));
        using (var writer = new BinaryWriter(File.Open(path, FileMode.Open, FileAccess.ReadWrite)))
            Assert.True(tables.Save(writer));

        MetadataRoot reloaded = new ManagedImage(path).Metadata;
        Assert.Equal(2047u, reloaded.Tables.GetRowCount(ET.Field));
        CodedToken many = Find(reloaded, ET.TypeDef, "Many");
        Assert.Contains(many, reloaded.Tables.GetTable(ET.CustomAttribute).Rows.Cast<DataRow>().Select(row => (CodedToken)row["Parent"]));
        Type type = System.Reflection.Assembly.Load(File.ReadAllBytes(path)).GetType("Many");
        Assert.Equal(2047, type.GetFields().Length);
        Assert.Single(type.GetCustomAttributes(false));
    }

    [Fact]
    public void FormatsSignatures()
    {
        MetadataRoot metadata = new ManagedImage(SampleAssembly.Pe32).Metadata;
        Assert.Equal("(Int32, Int32) : Int32", Format(metadata, Find(metadata, ET.MethodDef, "Add")));
        Assert.Equal("(SByte) : SByte", Format(metadata, Find(metadata, ET.MethodDef, "Negate")));
        Assert.Equal("<U>(U) : U", Format(metadata, Find(metadata, ET.MethodDef, "Id")));
        Assert.Equal("T", Format(metadata, Find(metadata, ET.Field, "Value")));
        Assert.Equal(": Int32", Format(metadata, Find(metadata, ET.Property, "Count")));
        Assert.Equal("<System.EventHandler>", Format(metadata, Token(ET.MethodSpec, 1)));
        Assert.Equal("Sample.Box<$T>", metadata.GetTypeName(Token(ET.TypeSpec, 1)));

        var formatter = new SignatureFormatter();
        ((ISignatureVisitor)formatter).VisitCallingConvention((FlaggedBlobEntry)metadata.ResolveSignature(Find(metadata, ET.MethodDef, "get_Count"), null));
        Assert.Equal("HasThis", formatter.ToString());

        // a vararg call site with its sentinel, and a pinned local
        var call = (MethodSignature)metadata.ResolveSignature(Find(metadata, ET.MemberRef, "VarArgs"), null);
        Assert.Equal("Void(Int32, String)", call.ToString());
        Assert.Equal(0, call.Sentinel.Index());
        var locals = (LocalsSignature)metadata.ResolveSignature(Token(ET.StandAloneSig, 2), null);
        TypeSig[] pinned = (TypeSig[])locals.TypeLists[0];
        Assert.Equal(MetadataConstants.ElementCode.PINNED, pinned[0].GetElementType());
        Assert.Equal("Int32&", pinned[1].ToString());
    }

    [Fact]
    public void TypesNamedThroughOtherTokensOfAnotherModuleAreEqual()
    {
        MetadataRoot sample = new ManagedImage(SampleAssembly.Pe32).Metadata;
        MetadataRoot other = new ManagedImage(SampleAssembly.Compile("other.dll", "",
            "public class C { public System.Action A; public System.IDisposable D; public System.EventHandler E; }")).Metadata;
        uint left = Find(sample, ET.TypeRef, "System.EventHandler").GetRid(), right = Find(other, ET.TypeRef, "System.EventHandler").GetRid();
        Assert.NotEqual(left, right);
        foreach (byte code in new byte[] { 0x12, 0x20 }) // class, optional modifier
        {
            uint index = 0;
            TypeSig a = TypeSig.ReadSignature(sample.ResolveSignature(Token(ET.MethodDef, 1), null), new[] { code, (byte)(left << 2 | 1) }, ref index);
            index = 0;
            TypeSig b = TypeSig.ReadSignature(other.ResolveSignature(Token(ET.MethodDef, 1), null), new[] { code, (byte)(right << 2 | 1) }, ref index);
            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
        }
    }

    [Fact]
    public void DecodesMethodBodies()
    {
        var image = new ManagedImage(SampleAssembly.Pe32);
        Assert.Equal(new[] { "ldarg.0", "ldarg.1", "add", "ret" }, Decode(image, "Add").Select(i => i.ToText()));
        Assert.Equal(new[] { "ldc.i8 1099511627776", "ret" }, Decode(image, "Big").Select(i => i.ToText()));
        var ldstr = (InlineStringInstruction)Decode(image, "Text")[0];
        Assert.Equal("hello", image.Metadata.UserStrings.GetUserString((uint)image.Metadata.UserStrings.IndexOfOffset(ldstr.GetStringIndex())));
        using (var reader = new BinaryReader(File.OpenRead(image.FilePath)))
            Assert.Equal(Token(ET.StandAloneSig, 2), ((FatMethodBody)ReadBody(image, reader, "Pin")).Signature());

        // every operand kind the decoder builds itself; ceq is a two-byte code
        byte[] il = { 0x1f, 0xfd, 0x20, 1, 0, 0, 0, 0x21, 2, 0, 0, 0, 0, 0, 0, 0, 0x22, 0, 0, 0xc0, 0x3f,
            0x23, 0, 0, 0, 0, 0, 0, 4, 0x40, 0x7b, 1, 0, 0, 4, 0xfe, 0x01, 0x2a };
        OpCodeInstruction[] code = new InstructionDecoder().Decode(il);
        Assert.Equal(new[] { "ldc.i4.s -3", "ldc.i4 1", "ldc.i8 2", "ldc.r4 1.5", "ldc.r8 2.5", "ldfld " + Token(ET.Field, 1), "ceq", "ret" },
            code.Select(i => i.ToText()));
        Assert.Equal((uint)il.Length, (uint)code.Sum(i => i.GetSize()));
        Assert.Equal(OpCodes.Ceq, code[6].Code);
        Assert.Equal(code, new InstructionDecoder().Decode(il));
        Assert.NotEqual(code[1], new InstructionDecoder().Decode(new byte[] { 0x20, 2, 0, 0, 0 })[0]);

        // the locals token of a fat header keeps all 24 row bits
        byte[] fat = { 0x13, 0x30, 0x08, 0x00, 0x01, 0, 0, 0, 0x05, 0x40, 0x00, 0x11, 0x2a };
        Assert.Equal(0x4005u, new FatMethodBody(new BinaryReader(new MemoryStream(fat))).Signature().GetRid());
    }

    [Fact]
    public void ParsesAndRenamesTypeNames()
    {
        var parser = new TypeNameParser();
        Assert.Equal("System.Int32[]", parser.Parse("System.Int32[]").ToString());
        Assert.Equal("System.Int32[,]*&", parser.Parse("System.Int32[,]*&").ToString());
        Assert.NotNull(parser.Parse("System.Int32[*]"));
        Assert.Equal("Outer+Inner, Asm, Version=1.0.0.0", parser.Parse("Outer+Inner, Asm, Version=1.0.0.0").ToString());
        Assert.Null(parser.Parse("System.Int32[,"));

        TypeRefName name = parser.Parse("System.Collections.Generic.List`1[Old.Item], mscorlib");
        Assert.True(name.ReplaceName("Old.Item", "New.Item"));
        Assert.Equal("System.Collections.Generic.List`1[New.Item], mscorlib", name.ToString());
    }

    [Fact]
    public void DecodesAndEncodesCodedTokensAndCompressedIntegers()
    {
        // packed value, and the table and row it stands for
        var tokens = new (CodedToken Token, uint Packed, ET Table, uint Row)[]
        {
            (new TypeDefOrRefToken(0x0Du), 0x0D, ET.TypeRef, 3),
            (new HasCustomAttributeToken(0x63u), 0x63, ET.TypeDef, 3),
            (new MemberRefParentToken(0x1Cu), 0x1C, ET.TypeSpec, 3),
            (new ResolutionScopeToken(0x06u), 0x06, ET.AssemblyRef, 1),
            (new HasSemanticsToken(0x05u), 0x05, ET.Property, 2),
            (new TypeOrMethodDefToken(0x03u), 0x03, ET.MethodDef, 1),
        };
        foreach (var t in tokens)
        {
            Assert.Equal(t.Table, t.Token.GetTable());
            Assert.Equal(t.Row, t.Token.GetRid());
            Assert.Equal(t.Packed, t.Token.Encode());
        }

        var buffer = new byte[4];
        foreach (var (value, size) in new[] { (3u, 1), (0x80u, 2), (0x3FFFu, 2), (0x4000u, 4), (0x1FFFFFFFu, 4) })
        {
            Assert.Equal(size, MetadataHeap.WriteCompressedUInt(value, buffer, 0));
            Assert.Equal(value, MetadataHeap.ReadCompressedUInt(buffer, 0));
            Assert.Equal((uint)size, MetadataHeap.LengthPrefixSize(value));
            Assert.Equal(size, MetadataHeap.EncodedSizeOf(value));
        }
    }

    [Fact]
    public void RejectsNonPeFilesAndTruncatedData()
    {
        string text = Path.GetTempFileName();
        File.WriteAllText(text, "not a PE file");
        Assert.Throws<InvalidOperationException>(() => new ManagedImage(text));

        // a PE image without a runtime header opens with no metadata
        byte[] native = File.ReadAllBytes(SampleAssembly.Pe32);
        Array.Clear(native, BitConverter.ToInt32(native, 0x3c) + 24 + 96 + 14 * 8, 8);
        File.WriteAllBytes(text, native);
        Assert.Null(new ManagedImage(text).Metadata);
        Assert.Throws<FileNotFoundException>(() => new ManagedImage(text + ".missing"));

        // a method blob that announces three parameters and holds one byte
        Assert.Throws<ArgumentException>(() => new MethodSignature(null, null, new byte[] { 0x00, 0x03, 0x01 }));
        Assert.Throws<ArgumentNullException>(() => new FieldSignature(null, null, new byte[0]));
        Assert.Throws<IndexOutOfRangeException>(() => new InstructionDecoder().Decode(new byte[] { 0x20, 1, 0 }));
        Assert.Throws<InvalidOperationException>(() => new InstructionDecoder().Decode(new byte[] { 0xfe, 0xff }));
    }
}
