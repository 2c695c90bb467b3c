// Stand-in for Visual Studio (not part of Assemblur): the open solution, read from a .sln file on disk: its projects,
// solution folders (NestedProjects) and configurations; the first solution configuration is the active one.
// Members the add-in does not call throw NotImplementedException.
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using EnvDTE;

namespace VisualStudio.StandIn
{
    public class SolutionFile : Solution
    {
        static readonly Regex ProjectLine = new Regex("^Project\\(\"(?<kind>[^\"]+)\"\\)\\s*=\\s*\"(?<name>[^\"]*)\",\\s*\"(?<path>[^\"]*)\",\\s*\"(?<id>[^\"]+)\"");
        static readonly Regex EntryLine = new Regex("^\\s*(?<key>.+?)\\s*=\\s*(?<value>.*?)\\s*$");

        readonly ArrayList projects = new ArrayList();
        readonly ArrayList allProjects = new ArrayList();
        readonly SolutionBuilder solutionBuild;

        public SolutionFile(string path)
        {
            FileName = Path.GetFullPath(path);
            Hashtable byId = new Hashtable();
            Hashtable parents = new Hashtable();
            Hashtable projectConfigurations = new Hashtable();
            ArrayList configurations = new ArrayList();
            string section = null;
            foreach (string line in File.ReadAllLines(FileName))
            {
                Match project = ProjectLine.Match(line);
                Match entry = EntryLine.Match(line);
                if (project.Success)
                {
                    ProjectFile file = new ProjectFile(this, project.Groups["kind"].Value, project.Groups["name"].Value, project.Groups["path"].Value, project.Groups["id"].Value);
                    byId[project.Groups["id"].Value] = file;
                    allProjects.Add(file);
                }
                else if (line.Trim().StartsWith("GlobalSection("))
                {
                    section = line.Trim().Substring(14, line.Trim().IndexOf(')') - 14);
                }
                else if (line.Trim() == "EndGlobalSection")
                {
                    section = null;
                }
                else if (entry.Success && section == "SolutionConfigurationPlatforms")
                {
                    configurations.Add(entry.Groups["key"].Value);
                }
                else if (entry.Success && section == "ProjectConfigurationPlatforms")
                {
                    projectConfigurations[entry.Groups["key"].Value] = entry.Groups["value"].Value;
                }
                else if (entry.Success && section == "NestedProjects")
                {
                    parents[entry.Groups["key"].Value] = entry.Groups["value"].Value;
                }
            }
            string active = configurations.Count > 0 ? (string) configurations[0] : "Debug|Any CPU";
            solutionBuild = new SolutionBuilder(active.Split('|')[0]);
            foreach (ProjectFile project in allProjects)
            {
                string key = project.Id + "." + active;
                project.Load(projectConfigurations[key + ".ActiveCfg"] as string, projectConfigurations.ContainsKey(key + ".Build.0"));
                if (parents.ContainsKey(project.Id))
                {
                    ((ProjectFile) byId[parents[project.Id]]).AddChild(project);
                }
                else
                {
                    projects.Add(project);
                }
            }
        }

        public string FileName { get; }
        public Projects Projects => new ProjectList(projects);
        public SolutionBuild SolutionBuild => solutionBuild;

        internal Project FindProject(string fullName)
        {
            foreach (ProjectFile project in allProjects)
            {
                if (string.Compare(project.FullName, fullName, true) == 0)
                {
                    return project;
                }
            }
            return null;
        }
        public IEnumerator GetEnumerator() => throw new NotImplementedException();
        public DTE DTE { get => throw new NotImplementedException(); }
        public DTE Parent { get => throw new NotImplementedException(); }
        public int Count { get => throw new NotImplementedException(); }
        public Properties Properties { get => throw new NotImplementedException(); }
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string get_TemplatePath(string ProjectType) => throw new NotImplementedException();
        public string FullName { get => throw new NotImplementedException(); }
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Globals Globals { get => throw new NotImplementedException(); }
        public AddIns AddIns { get => throw new NotImplementedException(); }
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames { get => throw new NotImplementedException(); }
        public string ExtenderCATID { get => throw new NotImplementedException(); }
        public bool IsOpen { get => throw new NotImplementedException(); }
        public Project Item(object index) => throw new NotImplementedException();
        public void SaveAs(string FileName) => throw new NotImplementedException();
        public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive) => throw new NotImplementedException();
        public Project AddFromFile(string FileName, bool Exclusive) => throw new NotImplementedException();
        public void Open(string FileName) => throw new NotImplementedException();
        public void Close(bool SaveFirst) => throw new NotImplementedException();
        public void Remove(Project proj) => throw new NotImplementedException();
        public void Create(string Destination, string Name) => throw new NotImplementedException();
        public ProjectItem FindProjectItem(string FileName) => throw new NotImplementedException();
        public string ProjectItemsTemplatePath(string ProjectKind) => throw new NotImplementedException();
    }

    public class SolutionBuilder : SolutionBuild
    {
        readonly SolutionConfig activeConfiguration;

        public SolutionBuilder(string activeConfiguration)
        {
            this.activeConfiguration = new SolutionConfig(activeConfiguration);
        }

        public SolutionConfiguration ActiveConfiguration => activeConfiguration;
        public DTE DTE { get => throw new NotImplementedException(); }
        public Solution Parent { get => throw new NotImplementedException(); }
        public BuildDependencies BuildDependencies { get => throw new NotImplementedException(); }
        public vsBuildState BuildState { get => throw new NotImplementedException(); }
        public int LastBuildInfo { get => throw new NotImplementedException(); }
        public object StartupProjects { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public SolutionConfigurations SolutionConfigurations { get => throw new NotImplementedException(); }
        public void Build(bool WaitForBuildToFinish) => throw new NotImplementedException();
        public void Debug() => throw new NotImplementedException();
        public void Deploy(bool WaitForDeployToFinish) => throw new NotImplementedException();
        public void Clean(bool WaitForCleanToFinish) => throw new NotImplementedException();
        public void Run() => throw new NotImplementedException();
        public void BuildProject(string SolutionConfiguration, string ProjectUniqueName, bool WaitForBuildToFinish) => throw new NotImplementedException();
    }

    public class SolutionConfig : SolutionConfiguration
    {
        public SolutionConfig(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public DTE DTE { get => throw new NotImplementedException(); }
        public SolutionConfigurations Collection { get => throw new NotImplementedException(); }
        public SolutionContexts SolutionContexts { get => throw new NotImplementedException(); }
        public void Delete() => throw new NotImplementedException();
        public void Activate() => throw new NotImplementedException();
    }

    public class ProjectList : Projects
    {
        readonly ArrayList projects;

        public ProjectList(ArrayList projects)
        {
            this.projects = projects;
        }

        public int Count => projects.Count;
        public Project Item(object index) => (Project) projects[(int) index - 1];
        public IEnumerator GetEnumerator() => projects.GetEnumerator();
        public DTE Parent { get => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public Properties Properties { get => throw new NotImplementedException(); }
        public string Kind { get => throw new NotImplementedException(); }
    }
}
