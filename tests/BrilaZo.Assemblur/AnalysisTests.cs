using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Xunit;

public class AnalysisTests
{
    const string Source = @"
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
public class CustomerList { }
public class Sample {
    public void Bind() { ComboBox c = new ComboBox(); c.DataSource = new CustomerList(); c.DisplayMember = ""Name""; c.ValueMember = ""Id""; }
    public string Text() { ResourceManager r = new ResourceManager(""Sample.Strings"", typeof(Sample).Assembly); return r.GetString(""Greeting""); }
    public Bitmap Picture() { return new Bitmap(typeof(Sample), ""logo.png""); }
}
namespace Shop.UI {
    public class MainForm : Form {
        ComboBox townBox = new ComboBox();
        BindingSource customerBindingSource = new BindingSource();
        void InitializeComponent() { this.townBox.DataSource = this.customerBindingSource; this.townBox.DisplayMember = ""Town""; this.townBox.ValueMember = ""PostCode""; }
        Bitmap Splash() { return new Bitmap(typeof(MainForm), ""splash.png""); }
        ResourceManager Strings() { return new ResourceManager(typeof(MainForm)); }
    }
}";

    static readonly string SamplePath = Compile();

    static string Compile()
    {
        string path = Path.Combine(Path.GetTempPath(), "brilazo-assemblur-sample.dll");
        var parameters = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", "System.Drawing.dll" }, path);
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, Source);
        if (results.Errors.HasErrors)
            throw new InvalidOperationException(results.Errors[0].ToString());
        return path;
    }

    static AssemblyCatalog Catalog(params string[] paths)
    {
        AssemblyCatalog catalog = new AssemblyCatalog();
        foreach (string path in paths)
            catalog.AddFile(path);
        return catalog;
    }

    // every finding of every module as "reference: finding matches"
    static string[] Analyze(AnalysisEngine engine)
    {
        var lines = new ArrayList();
        engine.SubscribeStageChanged(delegate (StageEventArgs args)
        {
            if (args.GetStage() != AnalysisEngine.AnalysisStage.ModuleEnd)
                return;
            ModuleReport report = args.GetReport();
            foreach (DictionaryEntry entry in report.GetFindingsByReference())
                foreach (AnalysisResult finding in (ArrayList)entry.Value)
                    lines.Add(report.DescribeReference((MemberPair)entry.Key) + ": " + report.DescribeFinding(finding) + " "
                        + string.Join(" ", (object[])finding.GetMatches()));
        });
        engine.Analyze();
        return (string[])lines.ToArray(typeof(string));
    }

    [Fact]
    public void FindsListControlBindingMembers()
    {
        string[] findings = Analyze(new AnalysisEngine(Catalog(SamplePath), new AnalysisSource()));
        Assert.Contains("Sample.Bind: System.Windows.Forms.ListControl.set_DisplayMember CustomerList:Name", findings);
        Assert.Contains("Sample.Bind: System.Windows.Forms.ListControl.set_ValueMember CustomerList:Id", findings);
        // designer style: the data source and the control are fields
        Assert.Contains("Shop.UI.MainForm.InitializeComponent: System.Windows.Forms.ListControl.set_DisplayMember customerBindingSource:Town", findings);
        Assert.Contains("Shop.UI.MainForm.InitializeComponent: System.Windows.Forms.ListControl.set_ValueMember customerBindingSource:PostCode", findings);
    }

    [Fact]
    public void FindsResourcesLoadedByName()
    {
        string[] findings = Analyze(new AnalysisEngine(Catalog(SamplePath), new AnalysisSource()));
        Assert.Contains("Sample.Text: System.Resources.ResourceManager.GetString Greeting", findings);
        Assert.Contains(@"Sample.Text: System.Resources.ResourceManager..ctor ^Sample\.Strings\..*resources$", findings);
        Assert.Contains("Sample.Picture: System.Drawing.Bitmap..ctor Sample Sample.logo.png", findings);
        Assert.Contains("Shop.UI.MainForm.Splash: System.Drawing.Bitmap..ctor Shop.UI,MainForm Shop.UI.splash.png", findings);
        Assert.Contains(@"Shop.UI.MainForm.Strings: System.Resources.ResourceManager..ctor ^Shop\.UI\.MainForm\..*resources$", findings);
    }

    [Fact]
    public void CurrentAssemblyFallsBackToTheExecutingLibrary()
    {
        Assert.NotNull(BrilaZo.Assemblur.Library.CurrentAssembly());
        BrilaZo.Assemblur.Library.SetCurrentAssembly(typeof(AnalysisTests).Assembly);
        Assert.Same(typeof(AnalysisTests).Assembly, BrilaZo.Assemblur.Library.CurrentAssembly());
    }

    [Fact]
    public void CancelledStartStopsTheAnalysis()
    {
        AnalysisEngine engine = new AnalysisEngine(Catalog(SamplePath), new AnalysisSource());
        var stages = new ArrayList();
        engine.SubscribeStageChanged(delegate (StageEventArgs args)
        {
            stages.Add(args.GetStage());
            args.SetCancelled(args.GetStage() == AnalysisEngine.AnalysisStage.Starting);
        });
        engine.Analyze();
        Assert.Equal(new object[] { AnalysisEngine.AnalysisStage.Starting, AnalysisEngine.AnalysisStage.Completed }, stages.ToArray());
    }

    [Fact]
    public void FileThatIsNoAssemblyIsSkipped()
    {
        string text = Path.GetTempFileName();
        File.WriteAllText(text, "not an assembly");
        AnalysisEngine engine = new AnalysisEngine(Catalog(text, SamplePath), new AnalysisSource());
        Assert.Equal(1, engine.ModuleCount());
        Assert.NotEmpty(Analyze(engine));
    }

    [Fact]
    public void DisabledAnalyzerIsNotCreated()
    {
        AssemblyCatalog catalog = Catalog(SamplePath);
        catalog.SetAnalyzerEnabled(typeof(ListControlBindingAnalyzer).GUID.ToString(), false);
        AnalysisEngine engine = new AnalysisEngine(catalog, new AnalysisSource());
        Assert.Equal(new[] { typeof(ResourceAnalyzer) }, engine.Analyzers().Select(a => a.GetType()).ToArray());
        Assert.DoesNotContain(Analyze(engine), line => line.Contains("ListControl"));
    }
}
