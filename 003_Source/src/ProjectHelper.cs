/*
 * Reads Visual Studio automation objects to find the built .exe and .dll files of a solution and
 * to attach reference file paths to ProjectNode graphs. GetAllProjects flattens solution folders
 * into a plain project list, and both GetBuiltOutputs and AssignResolvedPaths start from that
 * list. GetBuiltOutputs turns each matching output file into a BuildOutputItem, adding its culture
 * directory and signing key details. AssignResolvedPaths uses GetReferencePaths on the projects
 * behind the selected items of an OutputMap. Property reads go through GetPropertyValue, which
 * absorbs lookup failures.
 */
using System;
using System.IO;
using System.Collections;
using EnvDTE;
using EnvDTE80;
using VSLangProj;
using Microsoft.VisualStudio.CommandBars;

using BrilaZo.Resources.Localization;
using BrilaZo.Resources.Logging;

public sealed class ProjectHelper
{
    public void ListProjectProperties(Project project)
    {
        Properties properties = project.Properties;
        foreach (Property property in properties)
        {
        }
    }

    /// <summary>
    /// Returns an empty string when the lookup throws or finds no property, but null when the
    /// property exists and its value isn't a string, so callers must check for both.
    /// </summary>
    public static string GetPropertyValue(Properties properties, string name)
    {
        try
        {
            Property property = properties.Item(name);

            return(property == null ? string.Empty : property.Value as string);

        }
        catch(Exception)
        {
            return(string.Empty);
        }
    }

    /// <summary>
    /// Takes the projects from GetAllProjects and reads the active configuration of each. Unless
    /// includeAllGroups is set, only the output group named "Built" is read, and its name is
    /// compared without regard to case.
    /// </summary>
    public static BuildOutputItem[] GetBuiltOutputs(Solution solution, bool includeAllGroups)
    {
        ArrayList arrayList = new ArrayList();
        Project[] projectArray = GetAllProjects(solution);

        foreach(Project project in projectArray)
        {
            // Projects of these two kinds are skipped before their configuration is touched.
            if(project.Kind == "{54435603-DBB4-11D2-8724-00A0C9A8B90C}" ||
                project.Kind == "{E24C65DC-7377-472b-9ABA-BC803B73C61A}")
            {
                continue;
            }

            // A project without a configuration manager has no active configuration to read, so it
            // is skipped before ActiveConfiguration would be dereferenced.
            if(project.ConfigurationManager == null)
            {
                continue;
            }

            Configuration configuration = project.ConfigurationManager.ActiveConfiguration;

            if(!configuration.IsBuildable)
            {
                continue;
            }

            Properties properties = project.Properties;

            foreach(OutputGroup outputGroup in configuration.OutputGroups)
            {
                if(includeAllGroups || string.Compare(outputGroup.CanonicalName, "Built", true) == 0)
                {
                    
                        // fileIndex goes up for every URL, skipped ones included, so it stays
                        // equal to the position of the same file in FileNames.
                        int fileIndex = -1;

                        foreach(string fileURL in (Array) outputGroup.FileURLs)
                        {
                            fileIndex ++;

                            string extension = Path.GetExtension(fileURL);

                            if(string.Compare(extension, ".exe", true) == 0 || 
                                string.Compare(extension, ".dll", true) == 0)
                            {
                                int index = fileURL.LastIndexOf("file:///");
                                string fileName = index == -1 ? fileURL : fileURL.Substring(index + 8);

                                BuildOutputItem item = new BuildOutputItem(project.UniqueName, outputGroup.CanonicalName, fileName);

                                // For localized resource groups, FileNames is walked to the same
                                // position as the current URL, and that entry's directory part
                                // becomes the culture directory; e.g. "de\x.resources.dll" gives
                                // "de".
                                if(string.Compare(outputGroup.CanonicalName, "LocalizedResourceDlls", true) == 0)
                                {
                                    int nameIndex = 0;

                                    foreach(string localizedFileName in (Array) outputGroup.FileNames)
                                    {
                                        if(nameIndex == fileIndex)
                                        {
                                            item.SetCultureDirectory(Path.GetDirectoryName(localizedFileName));
                                            item.SetLocalizedResource(true);
                                            break;
                                        }

                                        nameIndex ++;
                                    }
                                }

                                if(properties != null)
                                {
                                    // The key container name takes precedence, and the key file
                                    // path is used only when that name is null or empty. The
                                    // stored key name may therefore still be empty.
                                    string keyName = ProjectHelper.GetPropertyValue(properties, "AssemblyKeyContainerName");

                                    if(keyName == null || keyName.Length == 0)
                                    {
                                        keyName = ProjectHelper.GetPropertyValue(properties, "AssemblyOriginatorKeyFile");
                                    }

                                    item.SetKeyName(keyName);
                                }

                                arrayList.Add(item);
                            }
                        }
                }
            }
        }

        // A solution with no matching outputs yields a zero-length array, not null.
        return((BuildOutputItem[]) arrayList.ToArray(typeof(BuildOutputItem)));
    }

    public void ScanProjectKinds(Solution solution)
    {
        for(int index = 1; index < solution.Projects.Count; index ++)
        {
            Project project = solution.Projects.Item(index);

            if (project.Kind == Constants.vsProjectKindUnmodeled)
            {
            }
        }
    }

    public static void GetStartupProjectNames(Solution solution)
    {
        SolutionBuild solutionBuild = solution.SolutionBuild;

        foreach(object startupProject in (Array) solutionBuild.StartupProjects)
        {
            string projectName = (string) startupProject;
        }
    }

    /// <summary>
    /// Gives an empty string when the project exposes no properties; otherwise it gives whatever
    /// GetPropertyValue returns, which may be null.
    /// </summary>
    public static string GetDefaultNamespace(Project project)
    {
        Properties properties = project.Properties;

        if(properties != null)
        {
            return(ProjectHelper.GetPropertyValue(properties, "DefaultNamespace"));
        }

        return(string.Empty);
    }

    /// <summary>
    /// Collects the file paths of references that have no source project, so project-to-project
    /// references are left out. A reference that raises a COM error while it is being read is
    /// dropped, and the loop goes on.
    /// </summary>
    public static string[] GetReferencePaths(Project project)
    {
        if(project == null)
        {
            return(new string[0]);
        }

        ArrayList arrayList = new ArrayList();

        VSProject vsProject = (VSProject) project.Object;

        foreach(Reference reference in vsProject.References)
        {
            try
            {
                if(reference.SourceProject == null && reference.Path != null)
                {
                    arrayList.Add(reference.Path);
                }
            }
            catch(System.Runtime.InteropServices.COMException)
            {
            }
        }

        return((string[]) arrayList.ToArray(typeof(string)));
    }

    /// <summary>
    /// Builds a lookup from each lowercased file name without extension to its reference path. Only
    /// projects whose unique name matches a selected output item are read. The paths are then set
    /// on each node and on its direct references; e.g. "C:\lib\Foo.Bar.dll" is keyed "foo.bar",
    /// which matches an assembly named "Foo.Bar".
    /// </summary>
    public static void AssignResolvedPaths(OutputMap outputMap, Solution solution, ProjectNode[] nodes)
    {
        if(outputMap == null || solution == null || nodes == null)
        {
            return;
        }

        Project[] projectArray = GetAllProjects(solution);
        Hashtable hashtable = new Hashtable();

        foreach(BuildOutputItem item in outputMap.GetItems().Keys)
        {
            if(item.IsSelected())
            {
                foreach(Project project in projectArray)
                {
                    if(project.ConfigurationManager == null)
                    {
                        continue;
                    }

                    // The comparison is case-sensitive, and the first project that matches ends
                    // the search for this item.
                    if(string.Compare(item.GetProjectName(), project.UniqueName) == 0)
                    {
                        string[] references = GetReferencePaths(project);

                        foreach(string reference in references)
                        {
                            string file = Path.GetFileNameWithoutExtension(reference).ToLower();
                            // A later reference with the same name overwrites an earlier one, so
                            // the last one read wins.
                            hashtable[file] = reference;
                        }

                        break;
                    }
                }
            }
        }

        foreach(ProjectNode item in nodes)
        {
            // The Hashtable indexer yields null for an absent key, so a node with no matching
            // reference keeps its current path.
            string path = hashtable[item.getAssemblyName().Name.ToLower()] as string;

            if(path != null)
            {
                item.setPath(path);
            }

            foreach(ProjectNode reference in item.getReferences())
            {
                string referencePath = hashtable[reference.getAssemblyName().Name.ToLower()] as string;

                if(referencePath != null)
                {
                    reference.setPath(referencePath);
                }
            }
        }
    }

    /// <summary>
    /// A null solution gives an empty array. Otherwise each top-level entry is expanded by
    /// CollectProjects, so solution folders are replaced by the projects nested inside them.
    /// </summary>
    public static Project[] GetAllProjects(Solution solution)
    {
        if(solution == null)
        {
            return(new Project[0]);
        }

        ArrayList arrayList = new ArrayList();

        foreach(Project project in solution.Projects)
        {
            CollectProjects(project, arrayList);
        }

        return((Project[]) arrayList.ToArray(typeof(Project)));
    }

    /// <summary>
    /// Recurses through nested solution folders to any depth. Folders themselves are never added,
    /// and folder items whose Object isn't a Project are ignored.
    /// </summary>
    static void CollectProjects(Project project, ArrayList projects)
    {
        if(project.Kind == ProjectKinds.vsProjectKindSolutionFolder)
        {
            foreach(ProjectItem projectItem in project.ProjectItems)
            {
                if(projectItem.Object is Project)
                {
                    Project subProject = (Project) projectItem.Object;
                    CollectProjects(subProject, projects);
                }
            }
        }
        else
        {
            projects.Add(project);
        }
    }
}
