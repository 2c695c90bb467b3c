/*
 * Collects one module's findings: module-level ones in a flat list and method-level ones grouped
 * per MemberPair, with names formatted through the module's context.
 */
using System.Collections;

public class ModuleReport
{
    private readonly AnalysisContext context;
    private readonly ArrayList findings;
    private readonly Hashtable findingsByReference;

	public ModuleReport(AnalysisContext context)
	{
		this.context		= context;
        this.findings = new ArrayList();
        this.findingsByReference = new Hashtable();
	}

	public string GetModuleName()
	{
		return context.GetFileName();
	}

    public ArrayList GetFindings()
    {
        return findings;
    }

	public Hashtable GetFindingsByReference()
	{
		return findingsByReference;
	}

	public void AddFindings(AnalysisResult[] values)
	{
		this.findings.AddRange(values);
	}

	/// <summary>
	/// Appends to the list already stored under an equal key, so findings from several analyzers
	/// for one method accumulate.
	/// </summary>
	public void AddFindingsForReference(AnalysisResult[] values, MemberPair key)
	{
			ArrayList content = findingsByReference[key] as ArrayList;
			if (content == null)
			{
				content = new ArrayList(values.Length);
				findingsByReference[key]	= content;
			}
			content.AddRange(values);
	}

	/// <summary>
	/// Returns an empty string for a pair with no findings, otherwise "Type.Method" built from the
	/// context's member names.
	/// </summary>
	public string DescribeReference(MemberPair reference)
	{
		if (!this.findingsByReference.ContainsKey(reference))		return string.Empty;

		return string.Format("{0}.{1}", this.context.GetMemberName(reference.Source()), this.context.GetMemberName(reference.Target()));
	}

	/// <summary>
	/// Without a member, only the owner's name is returned.
	/// </summary>
	public string DescribeFinding(AnalysisResult finding)
	{
		if (finding.GetMember() != null)
		{
			return string.Format("{0}.{1}", this.context.GetMemberName(finding.GetOwner()), this.context.GetMemberName(finding.GetMember()));
		}

		return this.context.GetMemberName(finding.GetOwner());
	}
}
