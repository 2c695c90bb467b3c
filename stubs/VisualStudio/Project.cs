// Stand-in for Visual Studio (not part of Assemblur): a project of the open solution, read from its project file on disk:
// its properties, its configuration (the solution's mapping of it; none when the file is missing, as with an unloaded
// project) with the output groups that the project file's settings name, and its solution folder's projects.
// Members the add-in does not call throw NotImplementedException.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using EnvDTE;

namespace VisualStudio.StandIn
{
    public class ProjectFile : Project
    {
        const string SolutionFolderKind = "{2150E333-8FDC-42A3-9474-1A3956D46DE8}";
        const string SolutionItemsKind = "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}";
        const string UnmodeledKind = "{67294A52-A4F0-11D2-AA88-00C04F688DDE}";

        internal readonly string Id;
        readonly SolutionFile solution;
        readonly ArrayList children = new ArrayList();
        PropertyList properties;
        LangProject langProject;
        ConfigManager configurationManager;

        public ProjectFile(SolutionFile solution, string kind, string name, string uniqueName, string id)
        {
            this.solution = solution;
            Kind = kind == SolutionFolderKind ? SolutionItemsKind : kind;
            Name = name;
            UniqueName = uniqueName;
            Id = id;
            FullName = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(solution.FileName), uniqueName.Replace('\\', Path.DirectorySeparatorChar)));
        }

        public string Name { get; set; }
        public string Kind { get; private set; }
        public string UniqueName { get; }
        public string FullName { get; }
        public Properties Properties => properties;
        public object Object => langProject;
        public ConfigurationManager ConfigurationManager => configurationManager;
        public ProjectItems ProjectItems => new FolderItems(children);

        internal void AddChild(ProjectFile project)
        {
            children.Add(project);
        }

        // Reads the project file for the given project configuration ("Debug|Any CPU").
        internal void Load(string configuration, bool buildable)
        {
            if (Kind == SolutionItemsKind)
            {
                return;
            }
            if (!File.Exists(FullName))
            {
                Kind = UnmodeledKind;
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(FullName);
            string condition = configuration == null ? null : "=='" + configuration.Replace(" ", "") + "'";
            Hashtable values = new Hashtable();
            foreach (XmlElement group in document.GetElementsByTagName("PropertyGroup"))
            {
                string test = group.GetAttribute("Condition").Replace(" ", "");
                if (test.Length == 0 || condition != null && test.EndsWith(condition))
                {
                    foreach (XmlNode property in group.ChildNodes)
                    {
                        if (property is XmlElement)
                        {
                            values[property.LocalName] = property.InnerText;
                        }
                    }
                }
            }
            if (values.ContainsKey("RootNamespace"))
            {
                values["DefaultNamespace"] = values["RootNamespace"];
            }
            properties = new PropertyList(values);
            string directory = Path.GetDirectoryName(FullName);
            ArrayList references = new ArrayList();
            ArrayList cultures = new ArrayList();
            foreach (XmlElement item in document.SelectNodes("//*[@Include]"))
            {
                string include = item.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar);
                if (item.LocalName == "Reference")
                {
                    XmlNode hintPath = item.SelectSingleNode("*[local-name()='HintPath']");
                    references.Add(new AssemblyReference(include, hintPath == null ? string.Empty : hintPath.InnerText, directory));
                }
                else if (item.LocalName == "ProjectReference")
                {
                    references.Add(new AssemblyReference(include, solution.FindProject(Path.GetFullPath(Path.Combine(directory, include)))));
                }
                else if (item.LocalName == "EmbeddedResource")
                {
                    string culture = Path.GetExtension(Path.GetFileNameWithoutExtension(include)).TrimStart('.');
                    try
                    {
                        if (culture.Length > 0 && !cultures.Contains(culture) && CultureInfo.GetCultureInfo(culture) != null)
                        {
                            cultures.Add(culture);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // not a culture: a resource of the neutral culture
                    }
                }
            }
            langProject = new LangProject(references);
            if (configuration == null)
            {
                return;
            }
            string assemblyName = values["AssemblyName"] as string;
            string outputType = values["OutputType"] as string;
            string outputPath = values["OutputPath"] as string;
            string outputDirectory = Path.Combine(directory, outputPath.Replace('\\', Path.DirectorySeparatorChar));
            string[] satellites = new string[cultures.Count];
            for (int index = 0; index < cultures.Count; index++)
            {
                satellites[index] = Path.Combine((string) cultures[index], assemblyName + ".resources.dll");
            }
            configurationManager = new ConfigManager(new ProjectConfig(buildable, new OutputFiles[] {
                new OutputFiles("Built", outputDirectory, assemblyName + (string.Compare(outputType, "Library", true) == 0 ? ".dll" : ".exe")),
                new OutputFiles("Symbols", outputDirectory, assemblyName + ".pdb"),
                new OutputFiles("LocalizedResourceDlls", outputDirectory, satellites) }));
        }
        public string FileName { get => throw new NotImplementedException(); }
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Projects Collection { get => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames { get => throw new NotImplementedException(); }
        public string ExtenderCATID { get => throw new NotImplementedException(); }
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Globals Globals { get => throw new NotImplementedException(); }
        public ProjectItem ParentProjectItem { get => throw new NotImplementedException(); }
        public CodeModel CodeModel { get => throw new NotImplementedException(); }
        public void SaveAs(string NewFileName) => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
        public void Delete() => throw new NotImplementedException();
    }

    public class FolderItems : ProjectItems
    {
        readonly ArrayList items = new ArrayList();

        public FolderItems(ArrayList projects)
        {
            foreach (Project project in projects)
            {
                items.Add(new FolderItem(project));
            }
        }

        public int Count => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public object Parent { get => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public string Kind { get => throw new NotImplementedException(); }
        public Project ContainingProject { get => throw new NotImplementedException(); }
        public ProjectItem Item(object index) => throw new NotImplementedException();
        public ProjectItem AddFromFile(string FileName) => throw new NotImplementedException();
        public ProjectItem AddFromTemplate(string FileName, string Name) => throw new NotImplementedException();
        public ProjectItem AddFromDirectory(string Directory) => throw new NotImplementedException();
        public ProjectItem AddFolder(string Name, string Kind) => throw new NotImplementedException();
        public ProjectItem AddFromFileCopy(string FilePath) => throw new NotImplementedException();
    }

    // An item of a solution folder: its object is one of the folder's projects.
    public class FolderItem : ProjectItem
    {
        public FolderItem(Project project)
        {
            Object = project;
        }

        public object Object { get; }
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string get_FileNames(short index) => throw new NotImplementedException();
        public short FileCount { get => throw new NotImplementedException(); }
        public string Name { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ProjectItems Collection { get => throw new NotImplementedException(); }
        public Properties Properties { get => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public string Kind { get => throw new NotImplementedException(); }
        public ProjectItems ProjectItems { get => throw new NotImplementedException(); }
        public bool get_IsOpen(string ViewKind) => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames { get => throw new NotImplementedException(); }
        public string ExtenderCATID { get => throw new NotImplementedException(); }
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ConfigurationManager ConfigurationManager { get => throw new NotImplementedException(); }
        public FileCodeModel FileCodeModel { get => throw new NotImplementedException(); }
        public Document Document { get => throw new NotImplementedException(); }
        public Project SubProject { get => throw new NotImplementedException(); }
        public Project ContainingProject { get => throw new NotImplementedException(); }
        public bool SaveAs(string NewFileName) => throw new NotImplementedException();
        public Window Open(string ViewKind) => throw new NotImplementedException();
        public void Remove() => throw new NotImplementedException();
        public void ExpandView() => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
        public void Delete() => throw new NotImplementedException();
    }

    public class ConfigManager : ConfigurationManager
    {
        public ConfigManager(Configuration activeConfiguration)
        {
            ActiveConfiguration = activeConfiguration;
        }

        public Configuration ActiveConfiguration { get; }
        public DTE DTE { get => throw new NotImplementedException(); }
        public object Parent { get => throw new NotImplementedException(); }
        public int Count { get => throw new NotImplementedException(); }
        public object ConfigurationRowNames { get => throw new NotImplementedException(); }
        public object PlatformNames { get => throw new NotImplementedException(); }
        public object SupportedPlatforms { get => throw new NotImplementedException(); }
        public IEnumerator GetEnumerator() => throw new NotImplementedException();
        public Configuration Item(object index, string Platform) => throw new NotImplementedException();
        public Configurations ConfigurationRow(string Name) => throw new NotImplementedException();
        public Configurations AddConfigurationRow(string NewName, string ExistingName, bool Propagate) => throw new NotImplementedException();
        public void DeleteConfigurationRow(string Name) => throw new NotImplementedException();
        public Configurations Platform(string Name) => throw new NotImplementedException();
        public Configurations AddPlatform(string NewName, string ExistingName, bool Propagate) => throw new NotImplementedException();
        public void DeletePlatform(string Name) => throw new NotImplementedException();
    }

    public class ProjectConfig : Configuration
    {
        readonly OutputFiles[] outputGroups;

        public ProjectConfig(bool buildable, OutputFiles[] outputGroups)
        {
            IsBuildable = buildable;
            this.outputGroups = outputGroups;
        }

        public bool IsBuildable { get; }
        public OutputGroups OutputGroups => new OutputGroupList(outputGroups);
        public DTE DTE { get => throw new NotImplementedException(); }
        public ConfigurationManager Collection { get => throw new NotImplementedException(); }
        public string ConfigurationName { get => throw new NotImplementedException(); }
        public string PlatformName { get => throw new NotImplementedException(); }
        public vsConfigurationType Type { get => throw new NotImplementedException(); }
        public object Owner { get => throw new NotImplementedException(); }
        public Properties Properties { get => throw new NotImplementedException(); }
        public bool IsRunable { get => throw new NotImplementedException(); }
        public bool IsDeployable { get => throw new NotImplementedException(); }
        public object Object { get => throw new NotImplementedException(); }
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames { get => throw new NotImplementedException(); }
        public string ExtenderCATID { get => throw new NotImplementedException(); }
    }

    public class OutputGroupList : OutputGroups
    {
        readonly OutputFiles[] groups;

        public OutputGroupList(OutputFiles[] groups)
        {
            this.groups = groups;
        }

        public int Count => groups.Length;
        public IEnumerator GetEnumerator() => groups.GetEnumerator();
        public DTE DTE { get => throw new NotImplementedException(); }
        public Configuration Parent { get => throw new NotImplementedException(); }
        public OutputGroup Item(object index) => throw new NotImplementedException();
    }

    // An output group: its files' names relative to the output directory, and their URLs.
    public class OutputFiles : OutputGroup
    {
        readonly string[] fileNames;
        readonly string[] fileUrls;

        public OutputFiles(string canonicalName, string outputDirectory, params string[] fileNames)
        {
            CanonicalName = canonicalName;
            this.fileNames = fileNames;
            fileUrls = new string[fileNames.Length];
            for (int index = 0; index < fileNames.Length; index++)
            {
                // Visual Studio writes "file:///" before the full path
                fileUrls[index] = "file:///" + Path.GetFullPath(Path.Combine(outputDirectory, fileNames[index]));
            }
        }

        public string CanonicalName { get; }
        public object FileNames => fileNames;
        public object FileURLs => fileUrls;
        public int FileCount => fileNames.Length;
        public DTE DTE { get => throw new NotImplementedException(); }
        public OutputGroups Collection { get => throw new NotImplementedException(); }
        public string DisplayName { get => throw new NotImplementedException(); }
        public string Description { get => throw new NotImplementedException(); }
    }

    public class PropertyList : Properties
    {
        readonly Hashtable values;

        public PropertyList(Hashtable values)
        {
            this.values = values;
        }

        public int Count => values.Count;

        public Property Item(object index)
        {
            if (!values.ContainsKey(index))
            {
                throw new ArgumentException("The project has no property " + index + ".");
            }
            return new PropertyValue((string) index, values[index]);
        }

        public IEnumerator GetEnumerator()
        {
            ArrayList properties = new ArrayList();
            foreach (DictionaryEntry entry in values)
            {
                properties.Add(new PropertyValue((string) entry.Key, entry.Value));
            }
            return properties.GetEnumerator();
        }
        public object Application { get => throw new NotImplementedException(); }
        public object Parent { get => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
    }

    public class PropertyValue : Property
    {
        public PropertyValue(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
        public object get_IndexedValue(object Index1, object Index2, object Index3, object Index4) => throw new NotImplementedException();
        public void set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object Val) => throw new NotImplementedException();
        public short NumIndices { get => throw new NotImplementedException(); }
        public object Application { get => throw new NotImplementedException(); }
        public Properties Parent { get => throw new NotImplementedException(); }
        public Properties Collection { get => throw new NotImplementedException(); }
        public object Object { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public void let_Value(object lppvReturn) => throw new NotImplementedException();
    }
}
