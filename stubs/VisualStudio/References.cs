// Stand-in for Visual Studio (not part of Assemblur): a C# project's references as its project file lists them. An
// assembly reference resolves to its HintPath, else to the runtime's own copy; a project reference names its project.
// Members the add-in does not call throw NotImplementedException.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using EnvDTE;
using VSLangProj;

namespace VisualStudio.StandIn
{
    public class LangProject : VSProject
    {
        readonly ReferenceList references;

        public LangProject(ArrayList references)
        {
            this.references = new ReferenceList(references);
        }

        public References References => references;
        public BuildManager BuildManager { get => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public Project Project { get => throw new NotImplementedException(); }
        public ProjectItem WebReferencesFolder { get => throw new NotImplementedException(); }
        public string TemplatePath { get => throw new NotImplementedException(); }
        public bool WorkOffline { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Imports Imports { get => throw new NotImplementedException(); }
        public VSProjectEvents Events { get => throw new NotImplementedException(); }
        public ProjectItem CreateWebReferencesFolder() => throw new NotImplementedException();
        public ProjectItem AddWebReference(string bstrUrl) => throw new NotImplementedException();
        public void Refresh() => throw new NotImplementedException();
        public void CopyProject(string bstrDestFolder, string bstrDestUNCPath, prjCopyProjectOption copyProjectOption, string bstrUsername, string bstrPassword) => throw new NotImplementedException();
        public void Exec(prjExecCommand command, int bSuppressUI, object varIn, out object pVarOut) => throw new NotImplementedException();
        public void GenerateKeyPairFiles(string strPublicPrivateFile, string strPublicOnlyFile) => throw new NotImplementedException();
        public string GetUniqueFilename(object pDispatch, string bstrRoot, string bstrDesiredExt) => throw new NotImplementedException();
    }

    public class ReferenceList : References
    {
        readonly ArrayList references;

        public ReferenceList(ArrayList references)
        {
            this.references = references;
        }

        public int Count => references.Count;
        public IEnumerator GetEnumerator() => references.GetEnumerator();
        public DTE DTE { get => throw new NotImplementedException(); }
        public object Parent { get => throw new NotImplementedException(); }
        public Project ContainingProject { get => throw new NotImplementedException(); }
        public Reference Item(object index) => throw new NotImplementedException();
        public Reference Find(string bstrIdentity) => throw new NotImplementedException();
        public Reference Add(string bstrPath) => throw new NotImplementedException();
        public Reference AddActiveX(string bstrTypeLibGuid, int lMajorVer, int lMinorVer, int lLocaleId, string bstrWrapperTool) => throw new NotImplementedException();
        public Reference AddProject(Project pProject) => throw new NotImplementedException();
    }

    public class AssemblyReference : Reference
    {
        public AssemblyReference(string include, string hintPath, string projectDirectory)
        {
            Name = include.Split(',')[0].Trim();
            string runtimeCopy = System.IO.Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), Name + ".dll");
            if (hintPath.Length > 0)
            {
                Path = System.IO.Path.GetFullPath(System.IO.Path.Combine(projectDirectory, hintPath.Replace('\\', System.IO.Path.DirectorySeparatorChar)));
            }
            else
            {
                Path = File.Exists(runtimeCopy) ? runtimeCopy : string.Empty;
            }
        }

        public AssemblyReference(string include, Project sourceProject)
        {
            SourceProject = sourceProject;
            Name = System.IO.Path.GetFileNameWithoutExtension(include);
            Path = string.Empty;
        }

        public string Name { get; }
        public string Path { get; }
        public Project SourceProject { get; }
        public DTE DTE { get => throw new NotImplementedException(); }
        public References Collection { get => throw new NotImplementedException(); }
        public Project ContainingProject { get => throw new NotImplementedException(); }
        public prjReferenceType Type { get => throw new NotImplementedException(); }
        public string Identity { get => throw new NotImplementedException(); }
        public string Description { get => throw new NotImplementedException(); }
        public string Culture { get => throw new NotImplementedException(); }
        public int MajorVersion { get => throw new NotImplementedException(); }
        public int MinorVersion { get => throw new NotImplementedException(); }
        public int RevisionNumber { get => throw new NotImplementedException(); }
        public int BuildNumber { get => throw new NotImplementedException(); }
        public bool StrongName { get => throw new NotImplementedException(); }
        public bool CopyLocal { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames { get => throw new NotImplementedException(); }
        public string ExtenderCATID { get => throw new NotImplementedException(); }
        public string PublicKeyToken { get => throw new NotImplementedException(); }
        public string Version { get => throw new NotImplementedException(); }
        public void Remove() => throw new NotImplementedException();
    }
}
