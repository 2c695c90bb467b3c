/// <summary>
/// Pairs a token with a line index; ToString renders "line: token", or an empty string when the
/// token is null or the line is -1.
/// </summary>
internal class ResourceIndexEntry
{
	string token;
	int line;

	public ResourceIndexEntry(string tok, int ln)
	{
		token = tok;
		line = ln;
	}

	public string GetName()
	{
		return token;
	}

	public int GetIndex()
	{
		return line;
	}

	public override string ToString()
	{
		return (token != null && line != -1) ? string.Concat(line.ToString(), ": ", token): string.Empty;
	}
}
