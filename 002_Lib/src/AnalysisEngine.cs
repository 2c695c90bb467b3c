/*
 * Loads every file listed in an AssemblyCatalog into an AnalysisContext, indexes its type names
 * and gives it an empty ModuleReport, then creates Analyzer implementations found in the executing
 * assembly; all of this runs inside the constructor. Analyze walks the loaded modules in order.
 * For each module it first collects module-level findings from every analyzer. It then reads each
 * method body from the file on disk, decodes it and hands it to every analyzer, filing results
 * under the method's type and member. Progress goes out through stage callbacks, whose handlers
 * can stop loading or analysis by setting the cancel flag on the arguments they receive.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

public class AnalysisEngine
{
    private AssemblyCatalog catalog;
    private AnalysisSource source;
    /// <summary>
    /// AnalysisContext of each file that loaded without throwing, in catalog order; Analyze
    /// iterates this list.
    /// </summary>
    private ArrayList modules;
    private ArrayList analyzers;
    /// <summary>
    /// Maps a context's file name to its ModuleReport; Analyze looks reports up by that same name.
    /// </summary>
    private Hashtable reports;
    /// <summary>
    /// Maps a file name to a Hashtable from type name to MemberRef, filled by IndexTypes and
    /// searched by ContainsTypeName.
    /// </summary>
    private Hashtable typeIndex;
    private StageHandler stageChanged;

    #region Constructors

	public AnalysisEngine(AssemblyCatalog catalog, AnalysisSource source)
		:	this(catalog, source, true)
	{
	}

	/// <summary>
	/// With selectedOnly true, only analyzers whose type GUID the catalog reports as enabled are
	/// created; false creates every one found.
	/// </summary>
	public AnalysisEngine(AssemblyCatalog catalog, AnalysisSource source, bool selectedOnly)
	{
		this.catalog	= catalog;
		this.source		= source;

        this.modules = new ArrayList();
        this.analyzers = new ArrayList();
        this.reports = new Hashtable(catalog.GetFiles().Count);
        this.typeIndex = new Hashtable();

        this.InitializeAnalyzers(selectedOnly);
	}
    #endregion Constructors

    #region Properties and Indexers

    public int ModuleCount()
    {
        if (this.modules == null)
            return 0;

        return this.modules.Count;
    }

	public Analyzer[] Analyzers()
	{
        if (this.analyzers == null)
            return null;

		return this.analyzers.ToArray(typeof(Analyzer)) as Analyzer[];
	}

    #endregion Properties and Indexers

    #region Notification / Event management

    public delegate void StageHandler(StageEventArgs args);

	/// <summary>
	/// Synchronized locks the instance, so concurrent subscribe and unsubscribe calls cannot lose a
	/// handler while the delegate is recombined.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void SubscribeStageChanged(StageHandler value)
	{
		stageChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UnsubscribeStageChanged(StageHandler value)
	{
		stageChanged -= value;
	}

    /// <summary>
    /// Handlers run synchronously on the caller's thread; a handler cancels by calling
    /// SetCancelled(true), which the caller checks after this returns.
    /// </summary>
    protected virtual void OnStageChanged(StageEventArgs args)
    {
        if (stageChanged != null)
        {
            stageChanged(args);
        }
    }

	#endregion

    #region Methods

	/// <summary>
	/// A file that throws anywhere in the try block is skipped silently, so ModuleCount can be
	/// lower than the catalog's file count. Returns false only when a Loading handler cancels;
	/// modules loaded before that stay in place.
	/// </summary>
	private bool LoadModules()
	{
        this.modules.Clear();

		foreach (AssemblyFile file in this.catalog.GetFiles().Keys)
		{
			try
			{
				ModuleLoader loader = new ModuleLoader(file.GetPath());
				loader.GetContext().Load(loader);
				this.modules.Add(loader.GetContext());
				// Indexing happens before the report is created, so any file that has a report
				// also has its types indexed.
				this.IndexTypes(loader.GetContext());

				ModuleReport report = new ModuleReport(loader.GetContext());
				this.reports[loader.GetContext().GetFileName()] = report;

				StageEventArgs args = new StageEventArgs(AnalysisStage.Loading, report);
				this.OnStageChanged(args);
				if (args.IsCancelled())
				{
					return false;
				}
			}
			catch (Exception)
			{
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false when there is no catalog, loading was cancelled or no file loaded; no analyzer
	/// is created then, so Analyze returns at once.
	/// </summary>
	private bool InitializeAnalyzers(bool selectedOnly)
	{
		if (catalog == null)		return false;

		if (!LoadModules())
			return false;
		if (this.modules.Count <= 0)		
			return false;

        this.LoadAnalyzers(selectedOnly);

		return true;
	}

	/// <summary>
	/// Creates every concrete type that implements Analyzer through a constructor taking this
	/// engine. Any exception ends the whole scan silently and keeps the analyzers added before it.
	/// </summary>
	private void LoadAnalyzers(bool selectedOnly)
	{
		try
		{
			Assembly assembly					= Assembly.GetExecutingAssembly();
			Type analyzerInterface				= typeof(Analyzer);

			Type[] types						= assembly.GetTypes();

			Type[] interfaces					= null;

			bool includeAnalyzer				= false;

			foreach (Type type in types)
			{
				if (type.IsAbstract)
					continue;

				interfaces = type.GetInterfaces();

				foreach (Type interfaceType in interfaces)
				{
					includeAnalyzer = !selectedOnly || this.catalog.IsAnalyzerEnabled(type.GUID.ToString());
					if (interfaceType.Equals(analyzerInterface))
					{
						if (includeAnalyzer)
						{
							this.analyzers.Add(
								assembly.CreateInstance(
								type.FullName, 
								false, 
								BindingFlags.Default, 
								null, 
								new object[] { this }, 
								Thread.CurrentThread.CurrentCulture, 
								null));
							// Leaves the interface loop once the type is added, so each type is
							// created at most once.
							break;
						}
					}
				}
			}
		}
		catch (Exception)
		{
        }
	}

	/// <summary>
	/// Within one file, a later type with the same name replaces an earlier one; a second file with
	/// the same file name replaces the first file's whole table.
	/// </summary>
	private void IndexTypes(AnalysisContext context)
	{
		MemberRef[] types = context.GetTypes();
		Hashtable table = new Hashtable(types.Length);

		foreach (MemberRef type in types)
		{
			table[context.GetTypeName(type)] = type;
		}
		this.typeIndex[context.GetFileName()] = table;
	}

	/// <summary>
	/// Commas become dots before lookup, so "Ns,Form1" is searched as "Ns.Form1". Every file's
	/// table is checked, so true means some loaded module has a type of that name.
	/// </summary>
	public bool ContainsTypeName(string typeName)
	{
		string key = typeName;
		if (typeName.Contains(","))
		{
			key = string.Join(".", typeName.Split(new char[] { ',' }));
		}

		foreach (DictionaryEntry entry in this.typeIndex)
		{
			Hashtable table = entry.Value as Hashtable;
			if (table != null && table.ContainsKey(key))
			{
				return true;
			}
		}
		return false;
	}

	public void Analyze()
	{
		if (this.analyzers == null || this.analyzers.Count == 0)
		{
			return;
		}

		StageEventArgs args = new StageEventArgs(AnalysisStage.Starting, null);
		this.OnStageChanged(args);
		// A cancel at Starting still raises Completed, but a cancel at ModuleBegin or ModuleEnd
		// returns without it.
		if (args.IsCancelled())
		{
			args = new StageEventArgs(AnalysisStage.Completed, null);
			this.OnStageChanged(args);
			return;
		}

		InstructionDecoder decoder = new InstructionDecoder();

		foreach (AnalysisContext context in this.modules)
		{
			ModuleReport report = this.reports[context.GetFileName()] as ModuleReport;
			args = new StageEventArgs(AnalysisStage.ModuleBegin, report);
			this.OnStageChanged(args);
			if (args.IsCancelled())
			{
				return;
			}

			// ModuleBegin is raised even for a module that has no report; that module is then
			// skipped.
			if (report == null)
			{
				continue;
			}

			foreach (Analyzer analyzer in this.analyzers)
			{
				// Initialize runs once per analyzer for each module before any of its method
				// bodies, so per-module references are resolved first.
				analyzer.Initialize(context);
				AnalysisResult[] moduleFindings = analyzer.GetModuleFindings(context);
				if (moduleFindings != null && moduleFindings.Length > 0)
				{
					foreach (AnalysisResult finding in moduleFindings)
					{
						finding.SetAnalyzerName(analyzer.Description());
					}
					report.AddFindings(moduleFindings);
				}
			}

			// The file is reopened by name so method bodies can be read from it; one reader serves
			// every member of the module.
			using (FileStream stream = new FileStream(context.GetFileName(), FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (BinaryReader reader = new BinaryReader(stream))
				{
					foreach (MemberRef type in context.GetTypes())
					{
						MemberRef[] members = context.GetMembers(type, AnalysisContext.MemberFilter.All);
						foreach (MemberRef member in members)
						{
							byte[] body = context.ReadMethodBody(member, reader);
							if (body == null)
							{
								continue;
							}

							// Decoded once and shared by all analyzers; the target is rewound
							// before each analyzer because analyzers move its cursor.
							OpCodeInstruction[] instructions = decoder.Decode(body);
							AnalysisTarget target = new AnalysisTarget(context, type, member, instructions);
							foreach (Analyzer analyzer in this.analyzers)
							{
								target.SeekToStart();
								AnalysisResult[] findings = analyzer.AnalyzeMethodBody(target);
								if (findings != null && findings.Length > 0)
								{
									foreach (AnalysisResult finding in findings)
									{
										finding.SetAnalyzerName(analyzer.Description());
									}
									// MemberPair accepts only a TypeDef source with a MethodDef
									// target.
									report.AddFindingsForReference(findings, new MemberPair(type, member));
								}
							}
						}
					}
				}
			}

			args = new StageEventArgs(AnalysisStage.ModuleEnd, report);
			this.OnStageChanged(args);
			if (args.IsCancelled())
			{
				return;
			}
		}

		args = new StageEventArgs(AnalysisStage.Completed, null);
		this.OnStageChanged(args);
	}
    #endregion Methods

	/// <summary>
	/// Loading is raised once per file during construction; then Starting, ModuleBegin and
	/// ModuleEnd per module, and Completed.
	/// </summary>
	public enum AnalysisStage : int
	{
		Loading = 0,
		Starting = 1,
		ModuleBegin = 2,
		ModuleEnd = 3,
		Completed = 4,
	}
}

/// <summary>
/// The report is null for the Starting and Completed stages; the cancel flag is the only value
/// handlers can change.
/// </summary>
public class StageEventArgs : EventArgs
{
    private readonly AnalysisEngine.AnalysisStage stage;
    private readonly ModuleReport report;
    protected bool isCancelled;

    public StageEventArgs(AnalysisEngine.AnalysisStage stage, ModuleReport report)
    {
        this.stage = stage;
        this.report = report;
    }

    public AnalysisEngine.AnalysisStage GetStage()
    {
        return stage;
    }

    public ModuleReport GetReport()
    {
        return report;
    }

    public bool IsCancelled()
    {
        return isCancelled;
    }

    public void SetCancelled(bool value)
    {
        isCancelled = value;
    }
}

/// <summary>
/// Names a method within its declaring type and serves as the Hashtable key in ModuleReport; Equals
/// follows CompareTo, which orders by source first, then target.
/// </summary>
public class MemberPair : IComparable
{
    private readonly MemberRef source;
    private readonly MemberRef target;

    public MemberPair(MemberRef source, MemberRef target)
    {
        if (source == null || target == null)
        {
            throw new ArgumentNullException();
        }

        if (source.GetKind() != AttributeKind.Kind.TypeDef || target.GetKind() != AttributeKind.Kind.MethodDef)
        {
            throw new ArgumentException();
        }

        this.source = source;
        this.target = target;
    }

    public MemberRef Source()
    {
        return source;
    }

    public MemberRef Target()
    {
        return target;
    }

    #region IComparable Members

    /// <summary>
    /// Throws for any argument that is not a MemberPair, including null.
    /// </summary>
    public int CompareTo(object obj)
    {
        MemberPair other = obj as MemberPair;
        if (other == null)
        {
            throw new ArgumentException();
        }

        int value = this.source.CompareTo(other.source);
        if (value != 0)
        {
            return value;
        }
        return this.target.CompareTo(other.target);
    }

    #endregion

    public override bool Equals(object obj)
    {
        return obj is MemberPair && CompareTo(obj) == 0;
    }

    public override int GetHashCode()
    {
        // XOR of both hashes, so swapping source and target gives the same hash.
        return source.GetHashCode() ^ target.GetHashCode();
    }
}
