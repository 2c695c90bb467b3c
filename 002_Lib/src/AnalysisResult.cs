using System;
using System.Text.RegularExpressions;

/// <summary>
/// An analyzer: the engine creates each class that implements it, with the engine as the one argument.
/// </summary>
public interface Analyzer
{
	void Initialize(AnalysisContext context);
	AnalysisResult[] GetModuleFindings(AnalysisContext context);
	AnalysisResult[] AnalyzeMethodBody(AnalysisTarget target);
	string Description();
}

/// <summary>
/// A finding: the member (of an owner type) whose use names something that must be kept, and what it names.
/// </summary>
public class AnalysisResult
{
	public static readonly AnalysisResult[] Empty = new AnalysisResult[0];

	private readonly MemberRef owner;
	private readonly MemberRef member;
	private readonly AnalysisMatch[] matches;
	private readonly bool known;
	private string analyzerName;

	public AnalysisResult(MemberRef owner, MemberRef member)
		: this(owner, member, new AnalysisMatch[0], false)
	{
	}

	public AnalysisResult(MemberRef owner, MemberRef member, AnalysisMatch[] matches, bool known)
	{
		this.owner = owner;
		this.member = member;
		this.matches = matches;
		this.known = known;
	}

	public MemberRef GetOwner()
	{
		return owner;
	}

	public MemberRef GetMember()
	{
		return member;
	}

	public AnalysisMatch[] GetMatches()
	{
		return matches;
	}

	public void SetAnalyzerName(string value)
	{
		analyzerName = value;
	}
}

/// <summary>
/// What a finding names: a text, or with MatchFlags.Pattern a regular expression.
/// </summary>
public class AnalysisMatch
{
	private readonly string text;
	private readonly PatternMatcher.MatchFlags flags;

	public AnalysisMatch(string text, PatternMatcher.MatchFlags flags)
	{
		this.text = text;
		this.flags = flags;
	}

	public override string ToString()
	{
		return text;
	}
}

/// <summary>
/// A type or file, with the member path that is reached through it by name.
/// </summary>
public class MatchGroup : AnalysisMatch
{
	private readonly PatternMatcher.MatchOptions options;
	private readonly string member;

	public MatchGroup(string text, PatternMatcher.MatchOptions options, string member, PatternMatcher.MatchFlags flags)
		: base(text, flags)
	{
		this.options = options;
		this.member = member;
	}

	public override string ToString()
	{
		return member == null ? base.ToString() : base.ToString() + ":" + member;
	}
}

/// <summary>
/// A resource file (or, with MatchFlags.Pattern, a pattern of resource file names).
/// </summary>
public class ResourceFile : AnalysisMatch
{
	public ResourceFile(string name)
		: this(name, PatternMatcher.MatchFlags.None)
	{
	}

	public ResourceFile(string name, PatternMatcher.MatchFlags flags)
		: base(name, flags)
	{
	}
}

public static class PatternMatcher
{
	public enum MatchOptions
	{
		PropertyPath,
		InlineResource,
	}

	[Flags]
	public enum MatchFlags
	{
		None = 0,
		Auto = 1,
		Pattern = 2,
	}

	private static readonly Regex propertyPath = new Regex(@"^[\p{L}_][\p{L}\p{N}_]*(\.[\p{L}_][\p{L}\p{N}_]*)*$");

	/// <summary>
	/// The group for a member path read from a source, or null when the path is no property path.
	/// </summary>
	public static MatchGroup Match(string source, MatchOptions options, string path)
	{
		if (options == MatchOptions.PropertyPath && !propertyPath.IsMatch(path))
		{
			return null;
		}
		return CreateGroup(source, options, path, MatchFlags.None);
	}

	public static MatchGroup CreateGroup(string text, MatchOptions options, string member, MatchFlags flags)
	{
		return new MatchGroup(text, options, member, flags);
	}

	public static ResourceFile CreateResourceFile(string name, MatchFlags flags)
	{
		return new ResourceFile(name, flags);
	}
}
