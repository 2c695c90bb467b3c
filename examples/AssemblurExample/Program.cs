using System;

// Analyses the assemblies named on the command line and prints each module's findings.
static class Program
{
	static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: AssemblurExample <assembly> [<assembly> ...]");
			return 1;
		}
		AssemblyCatalog catalog = new AssemblyCatalog();
		foreach (string path in args)
		{
			catalog.AddFile(path);
		}
		AnalysisEngine engine = new AnalysisEngine(catalog, new AnalysisSource());
		engine.SubscribeStageChanged(delegate(StageEventArgs stage)
		{
			ModuleReport report = stage.GetReport();
			if (stage.GetStage() != AnalysisEngine.AnalysisStage.ModuleEnd)
			{
				return;
			}
			Console.WriteLine(report.GetModuleName());
			foreach (AnalysisResult finding in report.GetFindings())
			{
				Console.WriteLine("  " + report.DescribeFinding(finding) + " " + string.Join(" ", (object[])finding.GetMatches()));
			}
			foreach (System.Collections.DictionaryEntry entry in report.GetFindingsByReference())
			{
				foreach (AnalysisResult finding in (System.Collections.ArrayList)entry.Value)
				{
					Console.WriteLine("  " + report.DescribeReference((MemberPair)entry.Key) + ": " + report.DescribeFinding(finding) + " " + string.Join(" ", (object[])finding.GetMatches()));
				}
			}
		});
		engine.Analyze();
		return 0;
	}
}
