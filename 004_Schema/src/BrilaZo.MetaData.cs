/*
 * Reads and describes parts of .NET metadata. A lexer splits textual type names into tokens.
 * Readers parse the metadata header, stream headers, method body headers and their exception
 * sections from a BinaryReader, consuming bytes in on-disk order and leaving the reader just past
 * what they parsed. SignatureFormatter is a visitor that gathers text for a signature tree in one
 * StringBuilder across Accept calls. It asks each signature's MemberResolver, whose ResolutionMode
 * picks short or qualified type names and whether generic arguments print. MemberResolver maps
 * type and method keys to their generic parameters or instantiation arguments, so an argument can
 * be fetched by position.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Marks a pinned local in a signature: it is a single element code with no payload, so its encoded
/// length is one byte and Accept does not call back the visitor, which means formatting it writes
/// nothing.
/// </summary>
public class PinnedSignature : TypeSig
{
	public PinnedSignature (BlobEntry context) : base(context, MetadataConstants.ElementCode.PINNED)
	{}

	[SpecialName]
	public override uint GetByteLength()
	{
		return 1;
	}

	public override void Accept(ISignatureVisitor visitor)
	{}

}

public class SentinelSignature : TypeSig
{
	/// <summary>
	/// Position of the sentinel within the signature it was read from, kept only so callers can ask
	/// for it later.
	/// </summary>
	private readonly int index;

	/// <summary>
	/// Like the pinned marker, a sentinel is one element code byte with no payload, and Accept does
	/// not call the visitor.
	/// </summary>
	public SentinelSignature (BlobEntry context, int index) : base(context, MetadataConstants.ElementCode.SENTINEL)
	{
		this.index = index;
	}

	[SpecialName]
	public int Index()
	{
		return this.index;
	}


	[SpecialName]
	public override uint GetByteLength()
	{
		return 1;
	}

	public override void Accept(ISignatureVisitor visitor)
	{}

}

/// <summary>
/// Tokenizer for type-name strings. The position is -1 after construction, so Reset must be called
/// before reading; after that, index always points at the first character of the current token, and
/// kind says what that character starts.
/// </summary>
public class TypeNameLexer
{
	/// <summary>
	/// Text being tokenized; the constructor rejects null, but SetSource does not check and does
	/// not reset index or kind.
	/// </summary>
	private string source;
	private int index;
	/// <summary>
	/// Saved index used by NextToken to peek ahead and then return to where it was.
	/// </summary>
	private int mark;
	private TypeNameLexer.TokenKind kind;

	public TypeNameLexer() : this(string.Empty)
	{}

	/// <summary>
	/// A null name throws ArgumentException. Starting at -1 with kind End means nothing is
	/// classified until Reset or Advance runs.
	/// </summary>
	public TypeNameLexer(string typeName)
	{
		if (typeName == null) throw new ArgumentException();
		source = typeName;
		index = -1;
		mark = -1;
		kind = TypeNameLexer.TokenKind.End;
	}

	[SpecialName]
	public string Source()
	{
		return source;
	}

	[SpecialName]
	public void SetSource(string typeName)
	{
		// Swaps the text without repositioning, so Reset should follow before tokens are read from
		// the new string.
		source = typeName;
	}

	[SpecialName]
	public bool AtEnd
	{
		// True once index has moved past the last character; with an empty source it is true as
		// soon as index reaches 0.
		get { return (index >= source.Length); }
	}

	[SpecialName]
	private char CurrentChar()
	{
		return source[index];
	}

	[SpecialName]
	private char PreviousChar()
	{
		return source[index - 1];
	}

	[SpecialName]
	public TypeNameLexer.TokenKind CurrentToken
	{
		get { return kind; }
	}

	/// <summary>
	/// Peeks at the following token without consuming it: it remembers the position, advances one
	/// character and reads the kind, then restores the position and reclassifies. Example: on "A*"
	/// at 'A' it reports Literal, because the step lands on 'A'... more precisely one character
	/// forward on '*' gives Star, and the lexer is left back on 'A'.
	/// </summary>
	[SpecialName]
	public TypeNameLexer.TokenKind NextToken
	{ get {
		if (AtEnd) return TypeNameLexer.TokenKind.End;
		SetMark();

		Advance();
		TypeNameLexer.TokenKind next = kind;
		this.SeekMark();
		return next;
	} }

	/// <summary>
	/// Starts tokenizing from the first character; leading whitespace is skipped by Classify.
	/// </summary>
	public void Reset()
	{
		index = 0;
		Classify();
	}

	/// <summary>
	/// Advances the pointer the current type string.
	/// </summary>
	public void Advance()
	{
		// Moves exactly one character forward, which is a whole token only for the
		// single-character kinds; literals are consumed with ReadLiteral instead.
		index ++;
		Classify();
	}

	/// <summary>
	/// Determines the Type of the token that comes after the one being seeked, and positions us at that token.
	/// </summary>
	private void Classify()
	{
		// Whitespace is skipped here, so every classification lands on a non-space character or at
		// the end.
		SkipWhitespace();

		if (AtEnd)
		{
			kind = TypeNameLexer.TokenKind.End;
			return;
		}

		//handle \\ - a lexer escape
		if (source[index] == '\\')
		{
			//don't advance the pointer as the subsequent call to next will do that.
			kind = TypeNameLexer.TokenKind.Literal;
			return;
		}

		switch (source[index])
		{
				//ptr
			case '*':
				kind = TypeNameLexer.TokenKind.Star;
				return;

				//byref
			case '&':
				kind = TypeNameLexer.TokenKind.Ampersand;
				return;

			case '+':
				kind = TypeNameLexer.TokenKind.Plus;
				return;


				//qualified name - beginning of a namespace qualified name
			case '[':
				kind = TypeNameLexer.TokenKind.OpenBracket;
				return;

				//qualified name - end of a namespace qualified name
			case ']':
				kind = TypeNameLexer.TokenKind.CloseBracket;
				return;


				//token separator
			case ',':
				kind = TypeNameLexer.TokenKind.Comma;
				return;

			// Quotes, parentheses and every other non-punctuation character begin a literal.
			case '\'':
			case ')':
			case '\\':
			default:
				kind = TypeNameLexer.TokenKind.Literal;
				return;
		}
	}

	/// <summary>
	/// Returns full token.
	/// </summary>
	/// <returns>Token text.</returns>
	public string ReadLiteral()
	{
		// Called on any other kind, this reads nothing and leaves the position unchanged.
		if (kind != TokenKind.Literal)
		{
			return string.Empty;
		}

		int oldIndex = index;
		// Scans until a delimiter that is not directly preceded by a backslash. Example: on
		// "a\,b,c" from index 0 it passes 'a', '\', the escaped ',', and 'b', then stops at index
		// 4 and returns "a\,b" with kind now Comma.
		while (!AtEnd && (!IsDelimiter(CurrentChar()) || ((index > 0) && (PreviousChar() == '\\'))))
		{
			index ++;
		}
		// Reclassifies at the stopping point so CurrentToken describes the delimiter or end that
		// ended the literal.
		this.Classify();
		return source.Substring(oldIndex, index - oldIndex);
	}

	/// <summary>
	/// Sets the mark to current location in parsed string.
	/// </summary>
	private void SetMark()
	{
		mark = index;
	}

	/// <summary>
	/// Seeks to previously set mark position in parsed string.
	/// </summary>
	private void SeekMark()
	{
		index = mark;
		// Reclassification is needed because the peek in NextToken overwrote kind with the
		// following token's kind.
		this.Classify();
	}

	/// <summary>
	/// Consumes whitespace characters in parsed string to position current pointer
	/// on pointer of actual next type in type string.
	/// </summary>
	private void SkipWhitespace()
	{
		while (index < source.Length && Char.IsWhiteSpace(source[index]))
		{
			index ++;
		}
	}

	/// <summary>
	/// Returns true if specified character is one of the lexer slash terminals.
	/// </summary>
	private static bool IsDelimiter(char c)
	{
		return Array.IndexOf(delimiters, c) != -1;
	}

	/// <summary>
	/// Characters that end a literal; apart from the double quote, each one is also classified as
	/// its own token by Classify.
	/// </summary>
	private static readonly char[] delimiters = new char[] {
													'"', ',', '[', ']',
													'*', '&', '+'};

	/// <summary>
	/// Enumerated type for distinguishing between different classes of Token encountered in
	/// the Type string.
	/// </summary>
	public enum TokenKind
	{
		End,
		Literal,
		Star,
		Ampersand,
		Plus,
		OpenBracket,
		CloseBracket,
		Comma

	}
}

/// <summary>
/// Holds one method override as three coded tokens: the owning class, the implementing body and the
/// overridden declaration.
/// </summary>
public class MethodOverride
{
	private readonly CodedToken type;
	private readonly CodedToken body;
	private readonly CodedToken declaration;

	public MethodOverride(CodedToken type, CodedToken body, CodedToken declaration)
	{
		this.type = type;
		this.body = body;
		this.declaration = declaration;
	}

	[SpecialName]
	public CodedToken Class()
	{
		return type;
	}

	[SpecialName]
	public CodedToken MethodBody()
	{
		return body;
	}

	[SpecialName]
	public CodedToken MethodDeclaration()
	{
		return declaration;
	}

	public override bool Equals(object obj)
	{
		MethodOverride p = obj as MethodOverride;
		return this.IsEqualTo(p);
	}

	public bool IsEqualTo(MethodOverride tip)
	{
		if (tip == null) return false;
		if (object.ReferenceEquals(this, tip)) return true;

		// The class token is left out of equality, so two overrides with the same body and
		// declaration compare equal even if their class tokens differ.
		return object.Equals(body, tip.body) && object.Equals(declaration, tip.declaration);
	}

	/// <summary>
	/// Hashes on body alone, which is consistent with equality because equal overrides share an
	/// equal body.
	/// </summary>
	public override int GetHashCode()
	{
		if (body == null) return base.GetHashCode();
		return body.GetHashCode();
	}

}

/// <summary>
/// Builds a text form of signatures by visiting their tree. Output accumulates across visits, so
/// callers read it with ToString and call Clear before reusing the formatter for another signature.
/// </summary>
public class SignatureFormatter : ISignatureVisitor
{
	private readonly StringBuilder sb;

	public SignatureFormatter ()
	{
		// Initial capacity only; the builder grows as needed.
		sb = new StringBuilder(2048);
	}

	void ISignatureVisitor.VisitCallingConvention(FlaggedBlobEntry entry)
	{
		sb.Append(System.Enum.GetName(typeof(MetadataConstants.CallingConventionKind), entry.CallingConvention));
	}

	void ISignatureVisitor.VisitMethodSignature(MethodSignature msig)
	{
		// Without a resolver or a root type there is no way to name generics or parameters, so
		// nothing at all is written.
		if (msig.Scope() == null ||
			msig.Scope().RootType() == null) 
			return;

		MetadataRoot metadata = msig.Context();
		CodedToken root = msig.Scope().RootType();

		if (msig.IsGeneric)
		{
			// For a method definition, the real generic parameter names come from the metadata; a
			// method with none writes no angle brackets.
			if (root.GetTable() == MetadataConstants.ElementType.MethodDef)
			{
				CodedToken[] args = metadata.GetGenericParameters(root);
				for (int i = 0; i < args.Length; i++)
				{
					CodedToken s = args[i];
					if (i == 0) sb.Append("<");
					if (i > 0) sb.Append(", ");
					sb.Append(metadata.GetTypeName(s));
				}
				if (args.Length > 0) sb.Append(">");
			}
			else if (root.GetTable() == MetadataConstants.ElementType.MemberRef)
			{
				// A member reference has no parameter rows to read, so placeholder names are made
				// from the count. Example: GenericCount 2 gives "<M0, M1>".
				for (int i = 0; i < msig.GenericCount; i++)
				{
					if (i == 0) sb.Append("<");
					if (i > 0) sb.Append(", ");
					sb.Append("M");
					sb.Append(Convert.ToString(i));
				}
				if (msig.GenericCount > 0) sb.Append(">");
			}
		}

		// Produces "(p1, p2) : ret", with each parameter and the return type written by their own
		// Accept calls.
		sb.Append("(");
		for (int i = 0; i < msig.Parameters.Length; i++)
		{
			MethodSig ps = msig.Parameters[i];
			if (i > 0) sb.Append(", ");
			ps.Accept(this);
		}
		sb.Append(") : ");
		msig.ReturnType.Accept(this);
	}

	void ISignatureVisitor.VisitFieldSignature(FieldSignature signature)
	{
		WriteCustomMods(signature.Modifiers);
		signature.FieldType.Accept(this);
	}

	void ISignatureVisitor.VisitPropertySignature(PropertySignature signature)
	{
		WriteCustomMods(signature.Modifiers);
		for (int i = 0; i < signature.Parameters.Length; i++)
		{
			MethodSig arg = signature.Parameters[i];
			if (i > 0) sb.Append(", ");
			arg.Accept(this);
		}
		// Property parameters are written without surrounding parentheses, followed by ": " and
		// the property type.
		sb.Append(": ");
		signature.ReturnType.Accept(this);
	}

	void ISignatureVisitor.VisitLocalsSignature(LocalsSignature signature)
	{
		// Each type in each list is written preceded by a single space, so the result starts with
		// a space whenever any local exists.
		foreach (TypeSig[] types in signature.TypeLists)
		{
			foreach (TypeSig type in types)
			{
				sb.Append(" ");
				type.Accept(this);
			}
		}
	}

	void ISignatureVisitor.VisitTypeSpecSignature(TypeSpecSignature signature)
	{
		signature.TypeSpec.Accept(this);
	}

	void ISignatureVisitor.VisitTypeListSignature(TypeListSignature signature)
	{
		for (int i = 0; i < signature.Types.Length; i++)
		{
			if (i == 0) sb.Append("<");
			if (i > 0) sb.Append(", ");

			MethodSig type = signature.Types[i];
			type.Accept(this);
		}
		if (signature.Types.Length > 0) sb.Append(">");
	}

	void ISignatureVisitor.VisitPrimitive(PrimitiveSig sig)
	{
		sb.Append(TypeSig.GetElementTypeName(sig.GetElementType()));
	}

	void ISignatureVisitor.VisitTypeDefOrRef(TypeDefOrRefSig ts)
	{
		// Direct mode writes the short name with any backtick arity cut off; any other mode writes
		// the scope's qualified name. With no resolver, nothing is written.
		if (ts.GetContext() != null && ts.GetContext().Scope() != null)
		{
			if (ts.GetContext().Scope().Mode() == MemberResolver.ResolutionMode.Direct)
			{
				VisitTypeName(ts.GetContext().Context(), ts.GetTypeDefOrRef());
				return;
			}
			sb.Append(ts.GetContext().Context().GetQualifiedTypeName(ts.GetTypeDefOrRef()));
		}
	}

	void ISignatureVisitor.VisitArray(ArraySig arr)
	{
		arr.GetElement().Accept(this);
		// Element first, then the shape, so a rank-2 int array reads as the element name followed
		// by "[,]".
		arr.GetArrayShape().Accept(this);
	}

	void ISignatureVisitor.VisitArrayShape(ArraySig.ArrayShape shape)
	{
		sb.Append("[");
		// Writes one comma per extra dimension. Example: rank 3 gives "[,,]"; rank 1 or 0 gives
		// "[]".
		for (int i = 1; i < shape.GetRank(); i++)
		{
			sb.Append(",");
		}
		sb.Append("]");
	}

	void ISignatureVisitor.VisitGenericInst(GenericInstSig gis)
	{
		gis.GetGenericType().Accept(this);
		// In None mode only the generic type itself is written, without its argument list.
		if (gis.GetContext() != null && gis.GetContext().Scope() != null &&
			gis.GetContext().Scope().Mode() == MemberResolver.ResolutionMode.None)
			return;

		sb.Append("<");
		for (int i = 0; i < gis.GetTypeArguments().Length; i++)
		{
			if (i > 0) sb.Append(", ");
			gis.GetTypeArguments()[i].Accept(this);
		}
		sb.Append(">");
	}

	void ISignatureVisitor.VisitGenericVar(GenericVarSig gs)
	{
		// A name filled in by resolution wins; otherwise a placeholder is built from the kind and
		// index. Example: a method variable at index 1 gives "M1", a type variable at index 0
		// gives "T0".
		if (gs.GetResolvedName() != null && gs.GetResolvedName().Length > 0)
		{
			sb.Append(gs.GetResolvedName());
			return;
		}

		sb.Append(gs.IsTypeVar() ? "T" : "M");
		sb.Append(Convert.ToString(gs.GetIndex()));
	}

	void ISignatureVisitor.VisitPointer(PointerSig ps)
	{
		ps.GetPointedType().Accept(this);
		sb.Append("*");
	}

	void ISignatureVisitor.VisitFnPtr(FnPtrSig sig)
	{
		// The function-pointer signature is written through its own ToString, not through this
		// visitor, so its text does not share this builder.
		sb.Append(sig.GetMethodSig().ToString());
		sb.Append("*");
	}

	void ISignatureVisitor.VisitSzArray(SzArraySig arr)
	{
		WriteCustomMods(arr.GetCustomModifiers());
		arr.GetElementSig().Accept(this);
		sb.Append("[]");
	}

	void ISignatureVisitor.VisitByRef(ByRefSig ps)
	{
		ps.GetElementSig().Accept(this);
		sb.Append("&");
	}

	void ISignatureVisitor.VisitCustomModifier(CustomModifierSig modifier)
	{
		// Modifiers always print the short base name, whatever the resolver's mode is.
		this.VisitTypeName(modifier.GetContext().Context(), modifier.GetModifierType());
	}

	void ISignatureVisitor.VisitMethodSig(MethodSig sig)
	{
		WriteCustomMods(sig.GetCustomModifiers());
		sig.GetReturnType().Accept(this);
	}

	void ISignatureVisitor.VisitPinned(PinnedSignature signature)
	{
	}

	void ISignatureVisitor.VisitSentinel(SentinelSignature signature)
	{
	}

	void ISignatureVisitor.VisitDeclSecurity(DeclSecurity security)
	{
		sb.Append("(");
		sb.Append(")");
	}

	/// <param name="resolutionScope">resolution Scope of the type name</param>
	/// <param name="TypeDef">Type Def of the type name</param>
	public void VisitTypeName(MetadataRoot resolutionScope, CodedToken TypeDef)
	{
		this.sb.Append(SignatureFormatter.GetBaseTypeName(resolutionScope, TypeDef));
	}

	/// <summary>
	/// Writes out the custommodifier constructions.
	/// </summary>
	/// <param name="mods">Mods.</param>
	private void WriteCustomMods(CustomModifierSig[] mods)
	{
		// Writes modifiers as "[m1, m2] " before the type they qualify; a null or empty array
		// writes nothing.
		if (mods == null) return;
		for (int i = 0; i < mods.Length; i++)
		{
			if (i == 0) this.sb.Append("[");
			if (i > 0) this.sb.Append(", ");
			this.sb.Append(mods[i].ToString());
		}
		if (mods.Length > 0) this.sb.Append("] ");
	}

	/// <param name="resolutionScope">resolution Scope of the type name</param>
	/// <param name="TypeDef">Type Def of the type name</param>
	public static string GetBaseTypeName(MetadataRoot resolutionScope, CodedToken TypeDef) 
	{
		// Cuts the name at the first backtick. Example: "List`1" becomes "List"; a name without a
		// backtick is returned unchanged.
		string tableName = resolutionScope.GetTypeName(TypeDef);
		int indexChar = tableName.IndexOf ("`");
		if (indexChar != -1) 
		{
			tableName = tableName.Remove (indexChar, tableName.Length - indexChar);
		}
		return tableName;
	}

	/// <summary>
	/// Creates namespace qualified form of type name with the generics formatted as genernal types.
	/// </summary>
	/// <param name="resolutionScope">resolution Scope of the type name</param>
	/// <param name="TypeDef">Type Def of the type name</param>
	/// <returns>Namespace qualified form of type name with the generics formatted as genernal types.</returns>

	public static string GetFullTypeName(MetadataRoot resolutionScope, CodedToken TypeDef)
	{
		string tableName = resolutionScope.GetTypeName (TypeDef);

		// Tokens from tables other than TypeDef, TypeRef and TypeSpec are returned as named. A
		// null token skips this filter and goes on to the backtick check.
		if (TypeDef != null && 
			TypeDef.GetTable() != MetadataConstants.ElementType.TypeDef &&
			TypeDef.GetTable() != MetadataConstants.ElementType.TypeRef &&
			TypeDef.GetTable() != MetadataConstants.ElementType.TypeSpec)
			return tableName;

		if (tableName.IndexOf ("`") == -1) return tableName;
		return SignatureFormatter.ExpandGenericArity(tableName);
	}

	/// <summary>
	/// Swaps each dot-separated segment's backtick arity for numbered parameters. The count adds up
	/// across segments, so nested names repeat the outer parameters. Example: "A`1.B`2" becomes
	/// "A&lt;T1&gt;.B&lt;T1, T2, T3&gt;".
	/// </summary>
	public static string ExpandGenericArity(string x)
	{
		StringBuilder formattedName = new StringBuilder();
		string[] namespaces = x.Split('.');
		int total = 0;
		for (int i = 0; i < namespaces.Length; i ++)
		{
			string tname = namespaces[i];
			int index = tname.IndexOf("`");
			// A segment with no backtick, or one that ends in a backtick, is copied as is.
			if (index == -1 || index >= tname.Length - 1) 
			{
				formattedName.Append(tname);
			}
			else
			{
				formattedName.Append(tname.Substring(0, index));
				string numGenerics = tname.Substring(index + 1, tname.Length - index - 1);
				// Throws FormatException if the text after the backtick is not a number.
				total += Convert.ToInt32(numGenerics);
				for (int j = 0; j < total; j ++) 
				{
					if (j == 0)
						formattedName.Append("<");
					formattedName.AppendFormat ("T{0}", j + 1);
					if (j < total - 1)
						formattedName.Append(", ");
				}

				if (total > 0)
					formattedName.Append(">");
			}
			if (i < namespaces.Length - 1)
				formattedName.Append(".");
		}

		return formattedName.ToString();
	}

	public void Clear()
	{
		sb.Remove(0, sb.Length);
	}

	public override string ToString()
	{
		return sb.ToString();
	}
}

/// <summary>
/// Reads the fixed part of the metadata root in on-disk order and checks it up front. After
/// construction the reader sits at the first stream header, and StreamCount tells how many
/// StreamHeader reads should follow.
/// </summary>
public class MetadataHeader
{
	private readonly uint signature;
	private readonly ushort majorVersion;
	private readonly ushort minorVersion;
	private readonly uint reserved;
	private readonly uint versionLength;
	private readonly string version;
	private readonly ushort flags;
	private readonly ushort streamCount;

	public MetadataHeader(BinaryReader val)
	{
		signature = val.ReadUInt32();
		// Any stream whose first four bytes do not match the expected signature is rejected with
		// InvalidOperationException before anything else is read.
		if (signature != MetadataHeader.MetadataSignature)
		{
			throw new System.InvalidOperationException();
		}
		this.majorVersion = val.ReadUInt16();
		this.minorVersion = val.ReadUInt16();
		reserved = val.ReadUInt32();
		versionLength = val.ReadUInt32();
		// The version text is read as versionLength characters, and then padding up to a 4-byte
		// boundary is skipped so the flags field lines up.
		version = new string(val.ReadChars((int)versionLength));
		StreamAlignment.AlignToBoundary(val, 4);
		flags = val.ReadUInt16();
		streamCount = val.ReadUInt16();
	}

	[SpecialName]
	public ushort StreamCount()
	{
		return streamCount;
	}

	/// <summary>
	/// Packs four characters with the first in the lowest byte, so it matches the value ReadUInt32
	/// returns for those four bytes stored in order.
	/// </summary>
	private static readonly uint MetadataSignature = ('B' | ('S' << 8) | ('J' << 16) | ('B' << 24));
}

/// <summary>
/// Describes one metadata stream. It remembers where its header sits so that changed offset and
/// size values can later be written back in place.
/// </summary>
public class StreamHeader
{
	private uint offset;
	private uint size;
	private readonly string name;
	private readonly long position;

	public StreamHeader(BinaryReader val)
	{
		// Taken before any reads so that Save seeks back to the offset field.
		this.position = val.BaseStream.Position;
		offset = val.ReadUInt32();
		size = val.ReadUInt32();
		StringBuilder sb = new StringBuilder();
		char x = (char)(0);
		// The name ends at a zero character and is then padded to a 4-byte boundary, so the reader
		// lands on the next stream header.
		while ((x = val.ReadChar()) != 0)
		{
			sb.Append(x);
		}
		this.name = sb.ToString();
		StreamAlignment.AlignToBoundary(val, 4);
	}

	/// <summary>
	/// Rewrites only the two 4-byte fields, which leaves the name and the header length unchanged.
	/// It moves the writer's position, so callers must reposition afterwards. A null writer returns
	/// false.
	/// </summary>
	public bool Save(BinaryWriter output)
	{
		if (output == null) return false;
		output.BaseStream.Seek(this.position, SeekOrigin.Begin);
		output.Write(offset);
		output.Write(size);
		return true;
	}

	[SpecialName]
	public uint Offset()
	{
		return offset;
	}

	[SpecialName]
	public void SetOffset(uint value)
	{
		offset = value;
	}

	[SpecialName]
	public uint Size()
	{
		return size;
	}

	[SpecialName]
	public void SetSize(uint value)
	{
		size = value;
	}

	[SpecialName]
	public string Name()
	{
		return name;
	}

}

public abstract class MethodBody
{
	[SpecialName]
	public abstract MetadataConstants.MethodHeaderFlags Kind();

	[SpecialName]
	public abstract CodedToken Signature();

	[SpecialName]
	public abstract long Offset();

	[SpecialName]
	public abstract uint Size();

	[SpecialName]
	public abstract bool HasBody();

	protected MethodBody()
	{}
}

/// <summary>
/// Method body with a one-byte header: the upper six bits hold the code size. It has no local
/// signature and no extra sections.
/// </summary>
public class TinyMethodBody : MethodBody
{
	private long position;
	private byte size;

	public TinyMethodBody(BinaryReader val)
	{
		byte x = val.ReadByte();
		// Example: header byte 0x1A gives a code size of 0x1A >> 2 = 6 bytes.
		size = (byte)(x >> 2);
		// Taken after the header byte, so Offset points at the first byte of the code.
		position = val.BaseStream.Position;
	}

	[SpecialName]
	public override MetadataConstants.MethodHeaderFlags Kind()
	{
		return MetadataConstants.MethodHeaderFlags.TinyFormat;
	}

	[SpecialName]
	public override CodedToken Signature()
	{
		return null;
	}

	[SpecialName]
	public override uint Size()
	{
		return size;
	}

	[SpecialName]
	public override long Offset()
	{
		return position;
	}

	[SpecialName]
	public override bool HasBody()
	{
		return true;
	}

}

/// <summary>
/// Stands in for a method with no body: zero size and offset, and HasBody false so callers can skip
/// it.
/// </summary>
public class NullMethodBody : MethodBody
{
	public NullMethodBody() { }

	[SpecialName]
	public override MetadataConstants.MethodHeaderFlags Kind()
	{
		return MetadataConstants.MethodHeaderFlags.TinyFormat;
	}

	[SpecialName]
	public override CodedToken Signature()
	{
		return null;
	}

	[SpecialName]
	public override uint Size()
	{
		return 0;
	}

	[SpecialName]
	public override long Offset()
	{
		return 0;
	}

	[SpecialName]
	public override bool HasBody()
	{
		return false;
	}

}

/// <summary>
/// Method body with a 12-byte header. It can be followed by aligned sections that hold exception
/// clauses.
/// </summary>
public class FatMethodBody : MethodBody
{
	private readonly MetadataConstants.MethodHeaderFlags flags;
	private readonly byte headerSize;
	private readonly ushort maxStack;
	private readonly uint codeSize;
	private readonly CodedToken localSignature;
	private readonly long position;
	private readonly ExtraSection[] sections;

	public FatMethodBody(BinaryReader val)
	{
		ushort cb = val.ReadUInt16();
		// The low 12 bits are flags and the top 4 bits are the header size. Example: 0x3013 gives
		// flags 0x013 and headerSize 3.
		this.flags = (MetadataConstants.MethodHeaderFlags)(cb & 0xFFF);
		this.headerSize = (byte)(cb >> 12);
		this.maxStack = val.ReadUInt16();
		this.codeSize = val.ReadUInt32();
		// Only the low 24 bits are kept as a row in StandAloneSig; the token's table byte is
		// dropped.
		this.localSignature = new CodedToken(MetadataConstants.ElementType.StandAloneSig, val.ReadUInt32() & 0xFFFFFF);
		this.position = val.BaseStream.Position;
		if ((this.flags & MetadataConstants.MethodHeaderFlags.MoreSects) == MetadataConstants.MethodHeaderFlags.MoreSects)
		{
			ArrayList arr = new ArrayList();
			// Sections start after the code, padded to a 4-byte boundary. The reader is left after
			// the last section, not at the code, so callers use Offset to find the code.
			val.BaseStream.Seek(this.codeSize, SeekOrigin.Current);
			StreamAlignment.AlignToBoundary(val, 4);
			byte sectionKind = 0;
			do
			{
				sectionKind = val.ReadByte();
				// The kind byte is only peeked at, then the stream steps back one byte, because
				// each section's constructor reads its own kind byte.
				val.BaseStream.Seek(-1, SeekOrigin.Current);
				// Bit 0x40 picks the fat layout, and bit 0x80 on the same byte says another
				// section follows.
				bool isFatFormat = ((sectionKind & 0x40) == 0x40);
				if (isFatFormat)
				{
					arr.Add(new FatExtraSection(val));
				}
				else
				{
					arr.Add(new SmallExtraSection(val));
				}
			} while ((sectionKind & 0x80) == 0x80);
			// Sections stays null when MoreSects is not set.
			this.sections = (ExtraSection[])arr.ToArray(typeof(ExtraSection));
		}
	}

	[SpecialName]
	public override MetadataConstants.MethodHeaderFlags Kind()
	{
		return this.flags;
	}

	[SpecialName]
	public override CodedToken Signature()
	{
		return this.localSignature;
	}

	[SpecialName]
	public override uint Size()
	{
		return this.codeSize;
	}

	[SpecialName]
	public override long Offset()
	{
		return this.position;
	}

	[SpecialName]
	public override bool HasBody()
	{
		return true;
	}

	[SpecialName]
	public ExtraSection[] Sections()
	{
		return this.sections;
	}

}

public abstract class ExtraSection
{
	private readonly MetadataConstants.ExtraSectionFlags kind;

	/// <summary>
	/// Reads the leading kind byte, so the reader must sit on the start of the section when a
	/// subclass is built.
	/// </summary>
	protected ExtraSection(BinaryReader val)
	{
		this.kind = (MetadataConstants.ExtraSectionFlags)val.ReadByte();
	}

	[SpecialName]
	public MetadataConstants.ExtraSectionFlags Kind()
	{
		return this.kind;
	}
}

public class SmallExtraSection : ExtraSection
{
	private readonly byte size;
	private readonly SmallExceptionClause[] clauses;

	public SmallExtraSection(BinaryReader val) : base(val)
	{
		// Layout after the kind byte: a one-byte size that counts the 4-byte section header, then
		// two bytes that are read and discarded.
		this.size = val.ReadByte();
		val.ReadUInt16();
		ArrayList infos = new ArrayList();
		// Each small clause takes 12 bytes. Example: size 28 gives (28 - 4) / 12 = 2 clauses; the
		// subtraction is done in int, so sizes below 16 give none.
		int count = (int)(this.size - 4) / 12;
		for (int x = 0; x < count; x ++)
		{
			infos.Add(new SmallExceptionClause(val));
		}
		this.clauses = (SmallExceptionClause[])infos.ToArray(typeof(SmallExceptionClause));
	}

	[SpecialName]
	public SmallExceptionClause[] Clauses()
	{
		return this.clauses;
	}

}

public class SmallExceptionClause
{
	private readonly MetadataConstants.ExceptionClauseFlags flags;
	private readonly ushort tryOffset;
	private readonly byte tryLength;
	private readonly ushort handlerOffset;
	private readonly byte handlerLength;
	private readonly CodedToken classToken;
	private readonly uint filterOffset;

	/// <summary>
	/// Reads 2+2+1+2+1+4 = 12 bytes, matching the per-clause size that SmallExtraSection divides
	/// by.
	/// </summary>
	public SmallExceptionClause(BinaryReader val)
	{
		this.flags = (MetadataConstants.ExceptionClauseFlags)val.ReadUInt16();
		this.tryOffset = val.ReadUInt16();
		this.tryLength = val.ReadByte();
		this.handlerOffset = val.ReadUInt16();
		this.handlerLength = val.ReadByte();
		uint index = val.ReadUInt32();
		// The last field means different things by kind: flags 0 makes it a catch type token
		// (table in the high byte, row in the low 24 bits), Filter makes it a filter offset, and
		// any other flags leave both at default.
		if (this.flags == 0)
		{
			MetadataConstants.ElementType t = (MetadataConstants.ElementType)(int)((index & 0xFF000000) >> 24);
			uint rid = index & 0xFFFFFF;
			this.classToken = new CodedToken(t, rid);
		}
		else if (this.flags == MetadataConstants.ExceptionClauseFlags.Filter)
		{
			this.filterOffset = index;
		}
	}

	[SpecialName]
	public MetadataConstants.ExceptionClauseFlags Flags()
	{
		return this.flags;
	}

	[SpecialName]
	public ushort TryOffset()
	{
		return this.tryOffset;
	}

	[SpecialName]
	public byte TryLength()
	{
		return this.tryLength;
	}

	[SpecialName]
	public ushort HandlerOffset()
	{
		return this.handlerOffset;
	}

	[SpecialName]
	public byte HandlerLength()
	{
		return this.handlerLength;
	}

}

public class FatExtraSection : ExtraSection
{
	private readonly uint size;
	private readonly FatExceptionClause[] clauses;
	public FatExtraSection(BinaryReader val) : base(val)
	{
		// The size is three little-endian bytes. Example: 0x34, 0x00, 0x00 gives 52, and (52 - 4)
		// / 24 = 2 clauses.
		this.size = val.ReadByte() + (((uint)val.ReadByte()) << 8) + (((uint)val.ReadByte()) << 16);
		ArrayList arr = new ArrayList();
		uint clargs = (this.size - 4) / 24;
		for (int x = 0; x < clargs; x ++)
		{
			arr.Add(new FatExceptionClause(val));
		}
		this.clauses = (FatExceptionClause[])arr.ToArray(typeof(FatExceptionClause));
	}

	[SpecialName]
	public FatExceptionClause[] Clauses()
	{
		return this.clauses;
	}
}

public class FatExceptionClause
{
	private readonly MetadataConstants.ExceptionClauseFlags flags;
	private readonly uint tryOffset;
	private readonly uint tryLength;
	private readonly uint handlerOffset;
	private readonly uint handlerLength;
	private readonly CodedToken classToken;
	private readonly uint filterOffset;

	/// <summary>
	/// Same fields as the small clause, but each is a 4-byte value, so a clause takes 24 bytes.
	/// </summary>
	public FatExceptionClause(BinaryReader val)
	{
		this.flags = (MetadataConstants.ExceptionClauseFlags)val.ReadUInt32();
		this.tryOffset = val.ReadUInt32();
		this.tryLength = val.ReadUInt32();
		this.handlerOffset = val.ReadUInt32();
		this.handlerLength = val.ReadUInt32();

		uint index = val.ReadUInt32();
		if (this.flags == 0)
		{
			MetadataConstants.ElementType t = (MetadataConstants.ElementType)(int)((index & 0xFF000000) >> 24);
			uint rid = index & 0xFFFFFF;
			this.classToken = new CodedToken(t, rid);
		}
		else if (this.flags == MetadataConstants.ExceptionClauseFlags.Filter)
		{
			this.filterOffset = index;
		}
	}

	[SpecialName]
	public MetadataConstants.ExceptionClauseFlags Flags()
	{
		return this.flags;
	}

	[SpecialName]
	public uint TryOffset()
	{
		return this.tryOffset;
	}

	[SpecialName]
	public uint TryLength()
	{
		return this.tryLength;
	}

	[SpecialName]
	public uint HandlerOffset()
	{
		return this.handlerOffset;
	}

	[SpecialName]
	public uint HandlerLength()
	{
		return this.handlerLength;
	}
}

/// <summary>
/// Keeps a set of metadata scopes plus the generic information needed to format or resolve
/// signatures in one context. Its tables are filled through Populate and SetOverride, and read back
/// through GetArgument and GetOverride.
/// </summary>
[DefaultMember("Item")]
public class MemberResolver
{
	/// <summary>
	/// All scopes a key's index can refer to; GetTypeForContext selects from it by index.
	/// </summary>
	private readonly MetadataRoot[] scopes;

	/// <summary>
	/// Maps a key to a CodedToken[] of generic parameters (type or method definitions) or a
	/// TypeSig[] of type arguments (generic instantiations). Entries are only added when non-empty.
	/// </summary>
	private readonly Hashtable arguments;

	/// <summary>
	/// Maps a key to the key that replaces it.
	/// </summary>
	private readonly Hashtable overrides;

	private IndexedTypeKey context;
	private CodedToken rootType;

	private readonly bool isTypeSpec;

	private MemberResolver.ResolutionMode mode;

	public MemberResolver(MetadataRoot scope, CodedToken TypeDef) : this(new MetadataRoot[] { scope }, 0, TypeDef) {}

	/// <summary>
	/// Validates everything before storing: scopes must be non-empty, the index must be in range,
	/// and the root token must be a TypeDef or TypeRef. The tables are created before the TypeDef
	/// branch because populating writes into arguments.
	/// </summary>
	public MemberResolver(MetadataRoot[] aTables, int index, CodedToken BlockCode)
	{
		mode = MemberResolver.ResolutionMode.Direct;
		if (aTables == null)
			throw new System.ArgumentNullException();
		if (aTables.Length == 0)
			throw new System.ArgumentException();

		this.scopes = aTables;
		if (index < 0 || index >= scopes.Length)
		{
			throw new System.ArgumentException();
		}
		this.arguments = new Hashtable();
		this.overrides = new Hashtable();

		if (BlockCode == null)
			throw new System.ArgumentNullException();
		if (BlockCode.GetTable() != MetadataConstants.ElementType.TypeDef &&
			BlockCode.GetTable() != MetadataConstants.ElementType.TypeRef)
			throw new System.ArgumentException();

		IndexedTypeKey key = new IndexedTypeKey(index, BlockCode);
		if (BlockCode.GetTable() == MetadataConstants.ElementType.TypeDef)
		{
			// A TypeDef sets isTypeSpec to true and has its generic parameters loaded right away;
			// a TypeRef has none locally and loads nothing.
			this.isTypeSpec = true;
			PopulateGenericParameters(key);
		}
		else
		{
			this.isTypeSpec = false;
		}
		this.context = key;
	}

	[SpecialName]
	public bool IsTypeSpec()
	{
		return this.isTypeSpec;
	}

	[SpecialName]
	public IndexedTypeKey Context()
	{
		return this.context;
	}

	[SpecialName]
	public void SetContext(IndexedTypeKey value)
	{
		if (value == null)
			throw new System.ArgumentNullException();
		this.context = value;
	}

	[SpecialName]
	public CodedToken RootType()
	{
		return this.rootType;
	}

	/// <summary>
	/// The method key uses the current context's scope index. A MethodDef's parameters load only if
	/// missing, and one with none is never stored, so it is looked up again on every call.
	/// </summary>
	[SpecialName]
	public void SetRootType(CodedToken value)
	{
		if (value == null)
			throw new System.ArgumentNullException();
		this.rootType = value;
		IndexedTypeKey key = new IndexedTypeKey(context.Index(), rootType);
		if (key.TypeRef().GetTable() == MetadataConstants.ElementType.MethodDef &&
			!this.arguments.ContainsKey(key))
		{
			this.PopulateGenericParameters(key);
		}
	}

	[SpecialName]
	public IndexedTypeKey GetOverride(IndexedTypeKey value)
	{
		// Returns null for unknown keys; a null key throws from Hashtable.
		return this.overrides[value] as IndexedTypeKey;
	}

	[SpecialName]
	public void SetOverride(IndexedTypeKey value, IndexedTypeKey BlockCode)
	{
		if (BlockCode == null)
		{
			throw new System.ArgumentNullException();
		}
		// Both presence checks run before the assignment, so each side is populated only if it was
		// not already a key. A null value key throws from Hashtable.
		bool containsValue = !this.overrides.ContainsKey(BlockCode);
		bool containsKey = !this.overrides.ContainsKey(value);
		this.overrides[value] = BlockCode;
		if (containsValue)
		{
			this.Populate(BlockCode);
		}
		if (containsKey)
		{
			this.Populate(value);
		}
	}

	[SpecialName]
	public MemberResolver.ResolutionMode Mode()
	{
		return this.mode;
	}

	[SpecialName]
	public void SetMode(MemberResolver.ResolutionMode value)
	{
		this.mode = value;
	}

	/// <summary>
	/// An out-of-range or null key yields null instead of throwing, which the populate helpers
	/// treat as failure.
	/// </summary>
	public MetadataRoot GetTypeForContext(IndexedTypeKey tableNames)
	{
		if (tableNames == null || 
			tableNames.Index() < 0 || tableNames.Index() >= scopes.Length)
			return null;
		return scopes[tableNames.Index()];
	}

	/// <summary>
	/// Sends each key to the loader for its table. TypeRef and other tables return false because no
	/// generic data is loaded for them.
	/// </summary>
	public bool Populate(IndexedTypeKey value)
	{
		if (value == null || 
			value.TypeRef() == null)
			return false;

		switch (value.TypeRef().GetTable())
		{
			case MetadataConstants.ElementType.TypeDef:
			case MetadataConstants.ElementType.MethodDef:
				return PopulateGenericParameters(value);
			case MetadataConstants.ElementType.TypeSpec:
				return this.PopulateTypeSpec(value);
			case MetadataConstants.ElementType.TypeRef:
				return false;
			default:
				return false;
		}
	}

	private bool PopulateGenericParameters(IndexedTypeKey value)
	{
		if (value == null || 
			(value.TypeRef().GetTable() != MetadataConstants.ElementType.TypeDef &&
			value.TypeRef().GetTable() != MetadataConstants.ElementType.MethodDef))
			return false;

		MetadataRoot table = GetTypeForContext(value);
		if (table == null) return false;

		// Returns true even when the owner has no generic parameters, though nothing is stored for
		// it.
		CodedToken[] tableText = table.GetGenericParameters(value.TypeRef());
		if (tableText.Length > 0)
		{
			this.arguments[value] = tableText;
		}
		return true;
	}

	private bool PopulateTypeSpec(IndexedTypeKey value)
	{
		if (value == null ||
			value.TypeRef() == null ||
			value.TypeRef().GetTable() != MetadataConstants.ElementType.TypeSpec)
		{
			return false;
		}
		MetadataRoot q = GetTypeForContext(value);
		if (q == null)
			return false;

		// The signature is resolved through this resolver. Only a generic instantiation is
		// recorded, with its type arguments stored in arguments.
		TypeSpecSignature spec = q.ResolveSignature(value.TypeRef(), this)
			as TypeSpecSignature;
		if (spec == null) return false;

		GenericInstSig sig = spec.TypeSpec as GenericInstSig;

		if (sig == null) return false;
		if (sig.GetTypeArguments() != null &&
			sig.GetTypeArguments().Length > 0)
		{
			this.arguments[value] = sig.GetTypeArguments();
		}
		return true;
	}

	/// <summary>
	/// Retrieves a generic argument.
	/// </summary>
	/// <param name="valueIndex">Key of the generic owner.</param>
	/// <param name="Index">Index of the argument.</param>
	/// <returns>One of TypeSig or CodedToken or null</returns>
	public object GetArgument(IndexedTypeKey valueIndex, uint Index)
	{
		if (valueIndex == null)
		{
			return null;
		}

		object text = this.arguments[valueIndex];
		if (text == null) return null;
		
		CodedToken[] tbl = text as CodedToken[];
		if (tbl != null)
		{
			if (Index < 0 || Index >= tbl.Length)
				return null;
			return tbl[Index];
		}

		TypeSig[] sbl = text as TypeSig[];
		if (sbl != null && 
			Index >= 0 && 
			Index < sbl.Length)
			return sbl[Index];
		
		return null;
	}

	/// <summary>
	/// Empties both tables but keeps scopes, context, root type and mode.
	/// </summary>
	public void Clear()
	{
		this.arguments.Clear();
		this.overrides.Clear();
	}

	/// <summary>
	/// Read by SignatureFormatter: Direct prints short base names, and None prints generic
	/// instances without their argument lists.
	/// </summary>
	public enum ResolutionMode
	{
		None,
		Direct
	}
}
