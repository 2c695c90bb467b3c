using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using BrilaZo.Assemblur;
using BrilaZo.Assemblur.VS2005;
using VisualStudio.StandIn;
using Xunit;

public class AddInTests : IDisposable
{
    static readonly string SolutionPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../BrilaZo.Assemblur.VS2005/Fixture/Fixture.sln"));
    static readonly string SolutionDirectory = Path.GetDirectoryName(SolutionPath);
    readonly string configHome = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    readonly Dte dte = new Dte(SolutionPath);

    public AddInTests()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
    }

    public void Dispose()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        {
            form.Close();
        }
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
        if (Directory.Exists(configHome))
        {
            Directory.Delete(configHome, true);
        }
    }

    Connect StartAddIn()
    {
        Connect connect = new Connect();
        AddInEntry addIn = new AddInEntry("BrilaZo.Assemblur.Connect");
        addIn.Object = connect;
        Array custom = new object[0];
        connect.OnConnection(dte, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
        connect.OnStartupComplete(ref custom);
        return connect;
    }

    static ToggleForm OpenWindow(Connect connect)
    {
        object varIn = null, varOut = null;
        bool handled = false;
        connect.Exec("BrilaZo.Assemblur.Connect.Assemblur", vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
        Assert.True(handled);
        return Application.OpenForms.OfType<ToggleForm>().Single();
    }

    Project FindProject(string name)
    {
        return ProjectHelper.GetAllProjects(dte.Solution).Single(project => project.Name == name);
    }

    [Fact]
    public void CommandLandsInToolsMenuAndOpensWindow()
    {
        StartAddIn();
        CommandBarPopup tools = (CommandBarPopup) ((CommandBars) dte.CommandBars)["MenuBar"].Controls["Tools"];
        CommandBarControl item = tools.CommandBar.Controls[1];
        Assert.Equal("Assemblur", item.Caption);

        item.Execute();
        Assert.Equal("Assemblur - Fixture - Debug", Application.OpenForms.OfType<ToggleForm>().Single().Text);
    }

    [Fact]
    public void ToggleFlipsAndKeepsEnabled()
    {
        Connect connect = StartAddIn();
        ToggleForm window = OpenWindow(connect);
        Control status = window.Controls["statusLabel"];
        Button toggle = (Button) window.Controls["toggleButton"];
        Assert.Equal(new[] { "Assemblur is disabled.", "Enable" }, new[] { status.Text, toggle.Text });

        toggle.PerformClick();
        Assert.Equal(new[] { "Assemblur is enabled.", "Disable" }, new[] { status.Text, toggle.Text });
        Assert.Same(ImageCatalog.Images[(int) BrilaZo.Resources.Images.Id.Green_X], toggle.Image);
        Assert.Equal(true, ((SettingsStore) StartAddIn().GetSettings()).GetValue("/Enabled"));

        toggle.PerformClick();
        Assert.Equal("Assemblur is disabled.", status.Text);
        Assert.Equal(false, ((SettingsStore) StartAddIn().GetSettings()).GetValue("/Enabled"));
    }

    [Fact]
    public void BuiltOutputsAreTheProjectsFiles()
    {
        Assert.Equal(new[] { "App/bin/Debug/App.exe", "build/Lib.dll" }.Select(file => Path.Combine(SolutionDirectory, file)),
            ProjectHelper.GetBuiltOutputs(dte.Solution, false).Select(item => item.GetFileName()));
        Assert.Equal(new[] { "App/bin/Debug/App.exe", "App/bin/Debug/de/App.resources.dll", "build/Lib.dll" }.Select(file => Path.Combine(SolutionDirectory, file)),
            ProjectHelper.GetBuiltOutputs(dte.Solution, true).Select(item => item.GetFileName()));
    }

    [Fact]
    public void SolutionFoldersAreOpenedAndProjectWithoutConfigurationManagerIsSkipped()
    {
        Assert.Equal(new[] { "App", "Lib", "Gone" }, ProjectHelper.GetAllProjects(dte.Solution).Select(project => project.Name));
        Assert.Null(FindProject("Gone").ConfigurationManager);
        Assert.DoesNotContain(ProjectHelper.GetBuiltOutputs(dte.Solution, true), item => item.GetProjectName() == FindProject("Gone").UniqueName);
    }

    [Fact]
    public void MissingPropertyReadsAsEmpty()
    {
        Assert.Equal("Fixture.App", ProjectHelper.GetDefaultNamespace(FindProject("App")));
        Assert.Equal(string.Empty, ProjectHelper.GetPropertyValue(FindProject("App").Properties, "AssemblyKeyContainerName"));
    }
}
