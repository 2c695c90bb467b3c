using System;
using System.Collections;
using System.Reflection;

/// <summary>
/// A file that a project of the open solution builds.
/// </summary>
public sealed class BuildOutputItem
{
    string projectName;
    string groupName;
    string fileName;
    string cultureDirectory = string.Empty;
    string keyName = string.Empty;
    bool localizedResource;
    bool selected = true;

    public BuildOutputItem(string projectName, string groupName, string fileName)
    {
        this.projectName = projectName;
        this.groupName = groupName;
        this.fileName = fileName;
    }

    public string GetProjectName()
    {
        return(projectName);
    }

    public string GetFileName()
    {
        return(fileName);
    }

    public bool IsSelected()
    {
        return(selected);
    }

    public void SetCultureDirectory(string cultureDirectory)
    {
        this.cultureDirectory = cultureDirectory;
    }

    public void SetLocalizedResource(bool localizedResource)
    {
        this.localizedResource = localizedResource;
    }

    public void SetKeyName(string keyName)
    {
        this.keyName = keyName;
    }
}

/// <summary>
/// The build outputs chosen for analysis.
/// </summary>
public sealed class OutputMap
{
    Hashtable items = new Hashtable();

    public Hashtable GetItems()
    {
        return(items);
    }
}

/// <summary>
/// An assembly of the analysis and the assemblies it references.
/// </summary>
public sealed class ProjectNode
{
    AssemblyName assemblyName;
    ProjectNode[] references;
    string path;

    public ProjectNode(AssemblyName assemblyName, ProjectNode[] references)
    {
        this.assemblyName = assemblyName;
        this.references = references;
    }

    public AssemblyName getAssemblyName()
    {
        return(assemblyName);
    }

    public ProjectNode[] getReferences()
    {
        return(references);
    }

    public void setPath(string path)
    {
        this.path = path;
    }
}
