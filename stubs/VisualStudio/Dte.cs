// Stand-in for Visual Studio (not part of Assemblur): the application object that Visual Studio hands an add-in,
// over a solution read from a .sln file on disk. Members the add-in does not call throw NotImplementedException.
using System;
using System.Collections;
using EnvDTE;
using EnvDTE80;

namespace VisualStudio.StandIn
{
    public class Dte : DTE2
    {
        readonly SolutionFile solution;
        readonly CommandTable commands = new CommandTable();
        readonly MenuBars commandBars = new MenuBars();

        public Dte(string solutionPath)
        {
            solution = new SolutionFile(solutionPath);
        }

        public Solution Solution => solution;
        public Commands Commands => commands;
        public object CommandBars => commandBars;
        // an English Visual Studio
        public int LocaleID => 1033;
        public string Name { get => throw new NotImplementedException(); }
        public string FileName { get => throw new NotImplementedException(); }
        public string Version { get => throw new NotImplementedException(); }
        public Windows Windows { get => throw new NotImplementedException(); }
        public Events Events { get => throw new NotImplementedException(); }
        public AddIns AddIns { get => throw new NotImplementedException(); }
        public Window MainWindow { get => throw new NotImplementedException(); }
        public Window ActiveWindow { get => throw new NotImplementedException(); }
        public vsDisplay DisplayMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Properties get_Properties(string Category, string Page) => throw new NotImplementedException();
        public SelectedItems SelectedItems { get => throw new NotImplementedException(); }
        public string CommandLineArguments { get => throw new NotImplementedException(); }
        public bool get_IsOpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public DTE DTE { get => throw new NotImplementedException(); }
        public WindowConfigurations WindowConfigurations { get => throw new NotImplementedException(); }
        public Documents Documents { get => throw new NotImplementedException(); }
        public Document ActiveDocument { get => throw new NotImplementedException(); }
        public Globals Globals { get => throw new NotImplementedException(); }
        public StatusBar StatusBar { get => throw new NotImplementedException(); }
        public string FullName { get => throw new NotImplementedException(); }
        public bool UserControl { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ObjectExtenders ObjectExtenders { get => throw new NotImplementedException(); }
        public Find Find { get => throw new NotImplementedException(); }
        public vsIDEMode Mode { get => throw new NotImplementedException(); }
        public ItemOperations ItemOperations { get => throw new NotImplementedException(); }
        public UndoContext UndoContext { get => throw new NotImplementedException(); }
        public Macros Macros { get => throw new NotImplementedException(); }
        public object ActiveSolutionProjects { get => throw new NotImplementedException(); }
        public DTE MacrosIDE { get => throw new NotImplementedException(); }
        public string RegistryRoot { get => throw new NotImplementedException(); }
        public DTE Application { get => throw new NotImplementedException(); }
        public ContextAttributes ContextAttributes { get => throw new NotImplementedException(); }
        public SourceControl SourceControl { get => throw new NotImplementedException(); }
        public bool SuppressUI { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Debugger Debugger { get => throw new NotImplementedException(); }
        public string Edition { get => throw new NotImplementedException(); }
        public ToolWindows ToolWindows { get => throw new NotImplementedException(); }
        public void Quit() => throw new NotImplementedException();
        public object GetObject(string Name) => throw new NotImplementedException();
        public Window OpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public void ExecuteCommand(string CommandName, string CommandArgs) => throw new NotImplementedException();
        public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) => throw new NotImplementedException();
        public string SatelliteDllPath(string Path, string Name) => throw new NotImplementedException();
        public uint GetThemeColor(vsThemeColors Element) => throw new NotImplementedException();
    }
}
