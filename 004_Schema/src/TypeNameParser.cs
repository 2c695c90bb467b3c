using System;
using System.Text;

/// <summary>
/// A parser for type names, optionally qualified by an assembly name.
/// </summary>
public class TypeNameParser
{
	// the lexer used by this parser
	private readonly TypeNameLexer m_lexer;

	// utility string builder for multiple append commands
	private StringBuilder m_utilBuilder;

	public TypeNameParser() : this(string.Empty)
	{
	}

	public TypeNameParser(string input)
	{
		this.m_lexer = new TypeNameLexer(input);
		this.m_utilBuilder = new StringBuilder();
	}

	/// <summary>
	/// Parses the given type name.
	/// </summary>
	public TypeRefName Parse(string input)
	{
		if (input == null)
			throw new ArgumentNullException();
		m_lexer.SetSource(input);
		return ParseTypeRef();
	}

	/// <summary>
	/// Parses the current source of the lexer again.
	/// </summary>
	public TypeRefName ParseNext()
	{
		return ParseTypeRef();
	}

	// Namespace.Name[Args]*&, Assembly, key=value, ...
	private TypeRefName ParseTypeRef()
	{
		m_lexer.Reset();
		TypeName name = ParseTypeName();
		if (name == null)
			return null;

		AssemblyName assembly = null;
		bool hasAssembly = m_lexer.CurrentToken == TypeNameLexer.TokenKind.Comma;
		if (hasAssembly)
		{
			m_lexer.Advance();
			assembly = ParseAssemblyName();
		}

		// the whole input must have been consumed
		if (!m_lexer.AtEnd || (hasAssembly && assembly == null))
			return null;

		return new TypeRefName(name, assembly);
	}

	private TypeName ParseTypeName()
	{
		TypeName ret = new TypeName();
		if (ParseName(ret) && ParseGenericArguments(ret) && ParseModifiers(ret))
			return ret;
		return null;
	}

	// assembly name followed by a list of key=value properties
	private AssemblyName ParseAssemblyName()
	{
		if (m_lexer.AtEnd || m_lexer.CurrentToken != TypeNameLexer.TokenKind.Literal)
			return null;

		string text = m_lexer.ReadLiteral();
		AssemblyName ret = new AssemblyName(text);
		if (m_lexer.CurrentToken != TypeNameLexer.TokenKind.Comma)
			return ret;

		while (!m_lexer.AtEnd)
		{
			m_lexer.Advance();
			if (m_lexer.CurrentToken != TypeNameLexer.TokenKind.Literal)
				return null;

			string property = m_lexer.ReadLiteral();
			if (property.Length == 0)
				return null;

			int separator = property.IndexOf('=');
			if (separator == -1)
				return null;

			ret.AddProperty(property.Substring(0, separator), property.Substring(separator + 1));
		}

		return ret;
	}

	// Name, Namespace.Name, Namespace.Name+Nested
	private bool ParseName(TypeName ret)
	{
		if (m_lexer.CurrentToken != TypeNameLexer.TokenKind.Literal)
			return false;

		string fullName = m_lexer.ReadLiteral();
		int lastDot = fullName.LastIndexOf('.');
		if (lastDot != -1)
			ret.SetNamespace(fullName.Substring(0, lastDot));

		string name = lastDot != -1 ? fullName.Substring(lastDot + 1) : fullName;
		if (m_lexer.CurrentToken == TypeNameLexer.TokenKind.Plus)
		{
			m_utilBuilder.Remove(0, m_utilBuilder.Length);
			m_utilBuilder.Append(name);
			while (!m_lexer.AtEnd && m_lexer.CurrentToken == TypeNameLexer.TokenKind.Plus)
			{
				m_lexer.Advance();
				m_utilBuilder.Append('.');
				m_utilBuilder.Append(m_lexer.ReadLiteral());
			}
			ret.SetName(m_utilBuilder.ToString());
		}
		else
		{
			ret.SetName(name);
		}
		return true;
	}

	// [Arg1, Arg2, ...]
	private bool ParseGenericArguments(TypeName ret)
	{
		if (m_lexer.CurrentToken != TypeNameLexer.TokenKind.OpenBracket)
			return true;

		switch (m_lexer.NextToken)
		{
			case TypeNameLexer.TokenKind.Literal:
			case TypeNameLexer.TokenKind.OpenBracket:
				m_lexer.Advance();
				do
				{
					TypeName argument = ParseTypeName();
					if (argument == null)
						return false;
					ret.AddNestedType(argument);
					if (m_lexer.CurrentToken == TypeNameLexer.TokenKind.Comma)
						m_lexer.Advance();
				}
				while (!m_lexer.AtEnd && m_lexer.CurrentToken != TypeNameLexer.TokenKind.CloseBracket);

				if (!m_lexer.AtEnd && m_lexer.CurrentToken == TypeNameLexer.TokenKind.CloseBracket)
					m_lexer.Advance();
				return true;
		}
		return true;
	}

	// pointers, references and arrays
	private bool ParseModifiers(TypeName ret)
	{
		if (m_lexer.CurrentToken == TypeNameLexer.TokenKind.Star)
		{
			ret.AddModifier(new PointerModifier());
			m_lexer.Advance();
			return ParseModifiers(ret);
		}

		if (m_lexer.CurrentToken == TypeNameLexer.TokenKind.Ampersand)
		{
			ret.AddModifier(new ByRefModifier());
			m_lexer.Advance();
			return true;
		}

		if (m_lexer.CurrentToken == TypeNameLexer.TokenKind.OpenBracket)
		{
			m_lexer.Advance();
			if (m_lexer.AtEnd)
				return false;

			uint rank = 1;
			do
			{
				if (m_lexer.CurrentToken == TypeNameLexer.TokenKind.Comma)
				{
					rank++;
					m_lexer.Advance();
				}
				else if (m_lexer.CurrentToken != TypeNameLexer.TokenKind.CloseBracket)
					m_lexer.Advance();
			}
			while (!m_lexer.AtEnd && m_lexer.CurrentToken != TypeNameLexer.TokenKind.CloseBracket);

			if (m_lexer.CurrentToken != TypeNameLexer.TokenKind.CloseBracket)
				return false;

			ret.AddModifier(new ArrayModifier(rank));
			m_lexer.Advance();
			return ParseModifiers(ret);
		}

		return true;
	}
}
