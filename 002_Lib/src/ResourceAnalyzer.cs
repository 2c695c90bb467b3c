/*
 * Finds where IL code refers to resources and reports their names or file patterns. Initialize
 * must run on a module's reader before analysis: it picks, from the members the module references,
 * the Bitmap and Icon constructors, the Assembly manifest-resource methods, and the
 * ResourceManager constructors and accessors whose signatures fit, and stores them in fields.
 * GetModuleFindings reports referenced files whose names end in a listed extension.
 * AnalyzeMethodBody scans each call, callvirt or newobj and compares its target with those fields.
 * On a match, a binding helper reads the operands loaded before the call to build literal resource
 * names or a .resources regex. When an operand cannot be read, the helper falls back to a bare
 * caller/target result.
 */
using System;
using System.Collections;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text;

[Guid("D543743C-D539-4622-A79E-115F0DE476AA")]
public class ResourceAnalyzer : Analyzer
{
	private readonly AnalysisEngine m_Engine;
	/// <summary>
	/// Static and filled only while still null, so every instance shares the list built by the
	/// first constructor. Matching against it uses EndsWith, which is case-sensitive, so "logo.PNG"
	/// is not matched by ".png".
	/// </summary>
	private static string[] s_ResourceExtensions;
	/// <summary>
	/// Bitmap(Type, string) constructor referenced by the module, or null when none fits.
	/// </summary>
	private MemberRef m_MethodBitmap;
	private MemberRef m_MethodIcon;
	/// <summary>
	/// GetManifestResourceStream(string) overload; m_MethodResourceTypeName holds the (Type,
	/// string) overload.
	/// </summary>
	private MemberRef m_MethodResourceFileName;
	private MemberRef m_MethodResourceTypeName;
	private MemberRef m_MethodResourceInfo;
	/// <summary>
	/// Every referenced GetManifestResourceNames member, kept without any signature check; null
	/// when the reader returns null.
	/// </summary>
	private MemberRef[] m_MethodResourceNames;
	private MemberRef m_MethodResMgrType;
	private MemberRef m_MethodResMgrTypeAssembly;
	private MemberRef m_MethodResMgrNameAssemblyLocation;
	/// <summary>
	/// String-first overloads of GetObject, GetStream and GetString. Each array is empty when the
	/// method is referenced but no overload takes a string first, and null when the method is not
	/// referenced at all.
	/// </summary>
	private MemberRef[] m_MethodResMgrGetObject;
	private MemberRef[] m_MethodResMgrGetStream;
	private MemberRef[] m_MethodResMgrGetString;

	public ResourceAnalyzer(AnalysisEngine engine)
	{
		m_Engine = engine;
		if (s_ResourceExtensions == null)
		{
			s_ResourceExtensions = new string[] {
				".bmp", ".jpg", ".jpeg", ".png", ".gif", ".tif", ".ico", ".cur",
				".avi", ".swf", ".txt", ".rtf", ".pdf", ".licenses", ".wav", ".mid",
				".mp3", ".htm", ".html", ".css", ".xsd", ".xml", ".xsl", ".xslt" };
		}
	}

	#region Méthodes privées

	/// <summary>
	/// Collecte les méthodes qui permettent d'instancier un objet Bitmap ou Icon.
	/// </summary>
	private void PopulateBitmapIconCtors(AnalysisContext reader)
	{
		// Reset first so that a module lacking these types leaves null rather than the previous
		// module's value.
		m_MethodBitmap = null;
		m_MethodIcon = null;
		Hashtable hashtable = new Hashtable();
		foreach (string type in new string[] { "System.Drawing.Bitmap", "System.Drawing.Icon" })
		{
			MemberRef[] methodBases = reader.GetReferencedMethods("System.Drawing",
				type, ".ctor");

			if (methodBases == null ||
				methodBases.Length == 0)
				continue;

			foreach (MemberRef methodBase in methodBases)
			{
				CallSite ctor = reader.ReadMethodInfo(methodBase);
				var ctorParameters = ctor.GetParameters();
				// Only a two-parameter constructor with a System.Type first and a string second
				// qualifies; the break keeps the first such overload per type.
				if (ctorParameters.Length != 2)
					continue;
				TypeRef paramType = ctorParameters[0].GetParameterType();
				if (paramType == null)
					continue;
				if (reader.GetTypeName(paramType.GetTypeToken()) != "System.Type")
					continue;
				if (ctorParameters[1].GetParameterType().GetElementType() != AttributeKind.ElementType.String)
					continue;
				hashtable[type] = methodBase;
				break;
			}
		}
		// The "as" cast yields null for a type whose key was never set.
		m_MethodBitmap = hashtable["System.Drawing.Bitmap"] as MemberRef;
		m_MethodIcon = hashtable["System.Drawing.Icon"] as MemberRef;
	}

	/// <summary>
	/// Collecte les méthodes qui permettent de lire une ressource du manifeste.
	/// </summary>
	private void PopulateResourceMethods(AnalysisContext reader)
	{
		m_MethodResourceFileName = null;
		m_MethodResourceTypeName = null;
		MemberRef[] methodBases = reader.GetReferencedMethods("mscorlib",
			"System.Reflection.Assembly", "GetManifestResourceStream");

		if (methodBases == null ||
			methodBases.Length == 0)
			return;

		foreach (MemberRef methodBase in methodBases)
		{
			CallSite ctor = reader.ReadMethodInfo(methodBase);
			var ctorParameters = ctor.GetParameters();
			// The null checks let only the first fitting overload fill each slot; later fitting
			// overloads are ignored.
			if (ctorParameters.Length == 1 &&
				m_MethodResourceFileName == null)
			{
				if (ctorParameters[0].GetParameterType().GetElementType() == AttributeKind.ElementType.String)
				{
					m_MethodResourceFileName = methodBase;
				}
			}
			else if (ctorParameters.Length == 2 &&
				m_MethodResourceTypeName == null)
			{
				TypeRef paramType = ctorParameters[0].GetParameterType();
				if (paramType != null)
				{
					if (reader.GetTypeName(paramType.GetTypeToken()) == "System.Type" &&
						ctorParameters[1].GetParameterType().GetElementType() == AttributeKind.ElementType.String)
					{
						m_MethodResourceTypeName = methodBase;
					}
				}
			}
		}
	}

	/// <summary>
	/// Collecte la méthode qui permet d'obtenir les informations d'une ressource du manifeste.
	/// </summary>
	private void PopulateResourceInfoMethod(AnalysisContext reader)
	{
		m_MethodResourceInfo = null;

		MemberRef[] methodBases = reader.GetReferencedMethods("mscorlib",
			"System.Reflection.Assembly", "GetManifestResourceInfo");

		if (methodBases == null ||
			methodBases.Length == 0)
			return;

		foreach (MemberRef methodBase in methodBases)
		{
			CallSite ctor = reader.ReadMethodInfo(methodBase);
			var ctorParameters = ctor.GetParameters();
			// Returns at the first single-string overload, so at most one is kept.
			if (ctorParameters.Length == 1 &&
				ctorParameters[0].GetParameterType().GetElementType() == AttributeKind.ElementType.String)
			{
				m_MethodResourceInfo = methodBase;
				return;
			}
		}
	}

	/// <summary>
	/// Collecte les méthodes qui permettent d'énumérer les noms des ressources du manifeste.
	/// </summary>
	private void PopulateResourceNamesMethod(AnalysisContext reader)
	{
		m_MethodResourceNames = reader.GetReferencedMethods(
			"mscorlib", "System.Reflection.Assembly", "GetManifestResourceNames");
	}

	/// <summary>
	/// Collecte les méthodes qui permettent de créer un gestionnaire de ressource.
	/// </summary>
	private void PopulateResourceManagerMethods(AnalysisContext reader)
	{
		// All three constructor slots are cleared so a module without ResourceManager references
		// keeps none from an earlier run.
		m_MethodResMgrType = null;
		m_MethodResMgrTypeAssembly = null;
		m_MethodResMgrNameAssemblyLocation = null;

		MemberRef[] methodBases = reader.GetReferencedMethods("mscorlib",
			"System.Resources.ResourceManager", ".ctor");

		if (methodBases == null ||
			methodBases.Length == 0)
			return;

		foreach (MemberRef methodBase in methodBases)
		{
			CallSite ctor = reader.ReadMethodInfo(methodBase);
			var ctorParameters = ctor.GetParameters();
			if (ctorParameters.Length == 1 &&
				m_MethodResMgrType == null)	//ResourceManager(Type)
			{
				TypeRef paramType = ctorParameters[0].GetParameterType();
				if (paramType != null)
				{
					if (reader.GetTypeName(paramType.GetTypeToken()) == "System.Type")
					{
						m_MethodResMgrType = methodBase;
					}
				}
			}
			else if (ctorParameters.Length == 2	&&
				m_MethodResMgrTypeAssembly == null)	//ResourceManager(string, Assembly)
			{
				if (ctorParameters[0].GetParameterType().GetElementType() == AttributeKind.ElementType.String)
				{
					TypeRef paramType = ctorParameters[1].GetParameterType();
					if (paramType != null)
					{
						if (reader.GetTypeName(paramType.GetTypeToken()) == "System.Reflection.Assembly")
						{
							m_MethodResMgrTypeAssembly = methodBase;
						}
					}
				}
			}
			else if (ctorParameters.Length == 3 &&
				m_MethodResMgrNameAssemblyLocation == null)	//ResourceManager(string, Assembly, Type)
			{
				if (ctorParameters[0].GetParameterType().GetElementType() == AttributeKind.ElementType.String)
				{
					TypeRef paramType = ctorParameters[1].GetParameterType();
					if (paramType != null)
					{
						if (reader.GetTypeName(paramType.GetTypeToken()) == "System.Reflection.Assembly")
						{
							paramType = ctorParameters[2].GetParameterType();
							if (paramType != null)
							{
								if (reader.GetTypeName(paramType.GetTypeToken()) == "System.Type")
								{
									m_MethodResMgrNameAssemblyLocation = methodBase;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Collecte les méthodes qui permettent d'accéder aux ressources.
	/// </summary>
	private void PopulateResourceAccessMethods(AnalysisContext reader)
	{
		Hashtable hashtable = new Hashtable();
		string[] methodsToFind = new string[] {"GetObject", "GetStream", "GetString"};
		ArrayList methodBaseList = new ArrayList();
		foreach (string methodName in methodsToFind)
		{
			methodBaseList.Clear();
			MemberRef[] methodBases = reader.GetReferencedMethods("mscorlib",
				"System.Resources.ResourceManager", methodName);

			if (methodBases == null ||
				methodBases.Length == 0)
				continue;

			foreach (MemberRef methodBase in methodBases)
			{
				CallSite ctor = reader.ReadMethodInfo(methodBase);
				var ctorParameters = ctor.GetParameters();
				// Parameterless overloads are skipped so that index 0 below is valid.
				if (ctorParameters.Length == 0)
					continue;
				if (ctorParameters[0].GetParameterType().GetElementType() == AttributeKind.ElementType.String)
				{
					methodBaseList.Add(methodBase);
				}
			}

			// ArrayList.ToArray copies the items, so clearing methodBaseList for the next name
			// does not change the stored array.
			hashtable[methodName] = methodBaseList.ToArray(typeof(MemberRef));
		}

		m_MethodResMgrGetObject = hashtable["GetObject"] as MemberRef[];
		m_MethodResMgrGetStream = hashtable["GetStream"] as MemberRef[];
		m_MethodResMgrGetString = hashtable["GetString"] as MemberRef[];
	}

	#endregion

	/// <summary>
	/// Collecte des informations sur les méthodes qui permettent d'accéder aux ressources.
	/// </summary>
	public virtual void Initialize(AnalysisContext reader)
	{
		// The six steps set disjoint fields, so their order does not matter, but all of them must
		// finish before AnalyzeMethodBody compares against the fields.
		PopulateBitmapIconCtors(reader);
		PopulateResourceMethods(reader);
		PopulateResourceInfoMethod(reader);
		PopulateResourceNamesMethod(reader);
		PopulateResourceManagerMethods(reader);
		PopulateResourceAccessMethods(reader);
	}

	/// <summary>
	/// Trouve les fichiers de ressources référencés par le module.
	/// </summary>
	public virtual AnalysisResult[] GetModuleFindings(AnalysisContext reader)
	{
		// The length is read directly, so GetReferencedFiles is expected to return an array. For
		// example, "help.pdf" is kept, while "data.bin" is not.
		MemberRef[] methodBases = reader.GetReferencedFiles();
		ArrayList tokenList = new ArrayList(methodBases.Length);
		foreach (MemberRef methodBase in methodBases)
		{
			string name = reader.GetMemberName(methodBase);
			if (name != null && name.Length != 0)
			{
				foreach (string extension in s_ResourceExtensions)
				{
					if (name.EndsWith(extension))
					{
						tokenList.Add(new ResourceFile(name));
						// Stopping at the first matching extension adds each file name once.
						break;
					}
				}
			}
		}
		if (tokenList.Count > 0)
		{
			ResourceFile[] tokens = (ResourceFile[])
				tokenList.ToArray(typeof(ResourceFile));
			// All matched files go into a single result with null caller and target.
			return new AnalysisResult[] { new AnalysisResult(null, null, tokens, true) };
		}
		else
			return AnalysisResult.Empty;
	}

	public virtual AnalysisResult[] AnalyzeMethodBody(AnalysisTarget method)
	{
		ArrayList list = null;
		method.SeekToStart();
		while (method.GetCurrent() != null)
		{
			OpCode opCode = method.GetCurrent().GetOpCode();
			// Only call, callvirt and newobj instructions with a method operand can invoke the
			// members collected by Initialize.
			if (opCode.OperandType == OperandType.InlineMethod &&
				(opCode.Value == OpCodes.Callvirt.Value ||
				opCode.Value == OpCodes.Call.Value ||
				opCode.Value == OpCodes.Newobj.Value))
			{
				InlineMethodInstruction beforeCurr = method.GetCurrent() as InlineMethodInstruction;
				int beforeOffset = method.GetPosition();
				AnalysisResult[] beforeTokenList = null;
				// The branches are tried in order. Bitmap, Icon and the (Type, string) stream
				// overload use a name paired with a type. The string-named accessors use one name
				// argument. The ResourceManager constructors build a pattern.
				// GetManifestResourceNames yields a bare result.
				if (beforeCurr.GetMethod().Equals(m_MethodBitmap) ||
					beforeCurr.GetMethod().Equals(m_MethodIcon) ||
					beforeCurr.GetMethod().Equals(m_MethodResourceTypeName))
				{
					beforeTokenList = CreateNamedResourceBinding(method,
						method.GetContext().GetDeclaringType(beforeCurr.GetMethod()),
						beforeCurr.GetMethod());
				}
				else if (beforeCurr.GetMethod().Equals(m_MethodResourceFileName) ||
					beforeCurr.GetMethod().Equals(m_MethodResourceInfo) ||
					(m_MethodResMgrGetObject != null && Array.IndexOf(m_MethodResMgrGetObject,
					beforeCurr.GetMethod()) != -1) ||
					(m_MethodResMgrGetStream != null && Array.IndexOf(m_MethodResMgrGetStream,
					beforeCurr.GetMethod()) != -1) ||
					(m_MethodResMgrGetString != null && Array.IndexOf(m_MethodResMgrGetString,
					beforeCurr.GetMethod()) != -1))
				{
					beforeTokenList = CreateStringResourceBinding(method,
						method.GetContext().GetDeclaringType(beforeCurr.GetMethod()),
						beforeCurr.GetMethod());
				}
				else if (beforeCurr.GetMethod().Equals(m_MethodResMgrType) ||
					beforeCurr.GetMethod().Equals(m_MethodResMgrTypeAssembly) ||
					beforeCurr.GetMethod().Equals(m_MethodResMgrNameAssemblyLocation))
				{
					beforeTokenList = CreateResourceSetBinding(method,
						method.GetContext().GetDeclaringType(beforeCurr.GetMethod()),
						beforeCurr.GetMethod());
				}
				else if (m_MethodResourceNames != null &&
					Array.IndexOf(m_MethodResourceNames, beforeCurr.GetMethod()) != -1)
				{
					beforeTokenList = OutputInlineResource(
						method.GetContext().GetDeclaringType(beforeCurr.GetMethod()),
						beforeCurr.GetMethod());
				}
				if (beforeTokenList != null)
				{
					if (list == null)
					{
						list = new ArrayList();
					}
					list.AddRange(beforeTokenList);
					// The binding helpers move the cursor with SeekInstruction, so the position of
					// the call is restored before MoveNext. Without this, the scan would resume
					// wherever the helper left the cursor.
					method.SeekInstruction(beforeOffset);
					method.SetStepMode(AnalysisTarget.StepMode.None);
				}
			}

			method.MoveNext();
		}

		// The result is AnalysisResult.Empty when no call in the body matched.
		if (list != null)
		{
			return (AnalysisResult[]) list.ToArray(typeof(AnalysisResult));
		}
		else
			return AnalysisResult.Empty;
	}

	public string Description()
	{
		return "ResourceAnalyzer.Info";
	}

	/// <summary>
	/// Fallback result that names only the caller and the called member, with no resource match.
	/// The binding helpers use it when the name cannot be read, and GetManifestResourceNames calls
	/// always use it.
	/// </summary>
	private AnalysisResult[] OutputInlineResource(MemberRef caller, MemberRef targetMethod)
	{
		AnalysisResult[] tokenArray = new AnalysisResult[1]
		{
			new AnalysisResult(caller, targetMethod)
		};
		return tokenArray;
	}

	/// <summary>
	/// Tentative d'obtention du nom (probable) d'une ressource qui est chargée à partir d'un type
	/// et d'un nom (constructeurs Bitmap ou Icon, Assembly.GetManifestResourceStream).
	/// </summary>
	protected AnalysisResult[] CreateNamedResourceBinding(AnalysisTarget method, MemberRef caller, MemberRef targetMethod)
	{
		CallSite ci = method.GetContext().ReadMethodInfo(targetMethod);
		int argCount = ci.GetParameters().Length;
		// searchCount is the stack depth just before the call. The name, which is the last of the
		// two arguments, is sought at depth searchCount - (argCount - 2), and the type at one
		// less. Example: a Bitmap(Type, string) newobj at depth 2 gives name depth 2 and type
		// depth 1. An instance GetManifestResourceStream(Type, string) at depth 3 gives 3 and 2.
		int searchCount = method.Stack.GetDepth(method.GetPosition() - 1);
		int ldstrPos = method.FindForwardOpCode(method.GetPosition() - 1, searchCount - (argCount - 2));
		if (ldstrPos == -1)
			return OutputInlineResource(caller, targetMethod);
		method.SeekInstruction(ldstrPos);
		string resName = method.GetCurrentOperandText();
		// Operand text equal to "string" or "System.String", ignoring case, is not taken as a
		// name, and the bare fallback is returned.
		if (resName == null || string.Compare(resName, "string", true) == 0 ||
			string.Compare(resName, "System.String", true) == 0)
		{
			return OutputInlineResource(caller, targetMethod);
		}

		int ldFileOrTypePos = method.FindForwardOpCode(method.GetPosition() - 1, searchCount - (argCount - 1));
		if (ldFileOrTypePos == -1)
		{
			return OutputInlineResource(caller, targetMethod);
		}
		method.SeekInstruction(ldFileOrTypePos);
		string resFileOrClass = method.GetCurrentOperandText();
		if (resFileOrClass == null)
		{
			return OutputInlineResource(caller, targetMethod);
		}
		// The match group uses the full operand text, while the file name keeps only the part
		// before the first comma. Example: "MyApp.Form1,MyApp" with the name "logo.png" gives
		// "MyApp.Form1.logo.png".
		MatchGroup typeOrFile = PatternMatcher.CreateGroup(resFileOrClass, PatternMatcher.MatchOptions.InlineResource, null, PatternMatcher.MatchFlags.Auto);
		string fileName = resFileOrClass;
		string[] nameAndType = resFileOrClass.Split(',');
		fileName = nameAndType[0];
		fileName = fileName + "." + resName;
		// MatchFlags.None is passed here, while CreateResourceSetBinding passes
		// MatchFlags.Pattern.
		ResourceFile resInfo = PatternMatcher.CreateResourceFile(fileName, PatternMatcher.MatchFlags.None);
		AnalysisMatch[] tokens = new AnalysisMatch[2] { typeOrFile, resInfo };
		AnalysisResult oToken = new AnalysisResult(caller, targetMethod,
			tokens, true);
		return new AnalysisResult[1] { oToken };
	}

	/// <summary>
	/// Tentative d'obtention du nom d'une ressource qui est nommée explicitement avec
	/// ResourceManager.GetObject, ResourceManager.GetString, ResourceManager.GetStream,
	/// Assembly.GetManifestResourceStream ou Assembly.GetManifestResourceInfo.
	/// </summary>
	protected AnalysisResult[] CreateStringResourceBinding(AnalysisTarget method, MemberRef caller, MemberRef targetMethod)
	{
		CallSite ci = method.GetContext().ReadMethodInfo(targetMethod);
		int argCount = ci.GetParameters().Length;
		int searchCount = method.Stack.GetDepth(method.GetPosition() - 1);
		// The name is the first argument, so it is sought at depth searchCount - (argCount - 1).
		// Example: GetString(string) at depth 2 is searched at depth 2, and a two-parameter
		// overload at depth 2 is searched at depth 1.
		int ldstrPos = method.FindForwardOpCode(method.GetPosition() - 1, searchCount - (argCount - 1));
		if (ldstrPos == -1)
			return OutputInlineResource(caller, targetMethod);
		method.SeekInstruction(ldstrPos);
		string resName = method.GetCurrentOperandText();
		if (resName == null || string.Compare(resName, "string", true) == 0 ||
			string.Compare(resName, "System.String", true) == 0)
		{
			return OutputInlineResource(caller, targetMethod);
		}
		// The name read from the operand is used as it stands, with no type prefix.
		ResourceFile resInfo = PatternMatcher.CreateResourceFile(resName, PatternMatcher.MatchFlags.None);
		AnalysisResult oToken = new AnalysisResult(caller, targetMethod,
			new AnalysisMatch[] { resInfo }, true);
		return new AnalysisResult[1] { oToken };
	}

	/// <summary>
	/// Construit le motif qui identifie le fichier .resources chargé par un gestionnaire de ressource.
	/// </summary>
	protected AnalysisResult[] CreateResourceSetBinding(
		AnalysisTarget method, MemberRef caller, MemberRef targetMethod)
	{
		CallSite ci = method.GetContext().ReadMethodInfo(targetMethod);
		int argCount = ci.GetParameters().Length;
		int searchCount = method.Stack.GetDepth(method.GetPosition() - 1);
		// The first argument is sought at depth searchCount - (argCount - 1), as in
		// CreateStringResourceBinding.
		int ldstrPos = method.FindForwardOpCode(
			method.GetPosition() - 1, searchCount - (argCount - 1));
		if (ldstrPos == -1)
			return OutputInlineResource(caller, targetMethod);
		method.SeekInstruction(ldstrPos);
		string resType = method.GetCurrentOperandText();
		if (resType == null)
			return OutputInlineResource(caller, targetMethod);

		string pattern = null;
		StringBuilder builder = new StringBuilder();
		// With one argument (the Type overload), the text must split on commas into exactly two
		// parts, otherwise the bare fallback is returned. Example: "Res.Strings,MyLib" gives
		// "^Res.Strings.MyLib." and, after escaping, "^Res\.Strings\.MyLib\..*resources$". Spaces
		// after the comma are kept.
		if (argCount == 1)
		{
			string[] nameAndAssembly = resType.Split(',');
			if (nameAndAssembly.Length != 2)
				return OutputInlineResource(caller, targetMethod);
			builder.AppendFormat("^{0}.{1}.", nameAndAssembly[0], nameAndAssembly[1]);
			builder.Replace(".", "\\.");
			builder.Append(".*resources$");
		}
		else
		{
			// With the string base name, "MyApp.Strings" becomes "^MyApp\.Strings\..*resources$".
			// That pattern matches "MyApp.Strings.resources" and "MyApp.Strings.fr.resources".
			builder.AppendFormat("^{0}.", resType);
			// Dots are escaped before ".*resources$" is appended, so that suffix keeps its regex
			// wildcard.
			builder.Replace(".", "\\.");
			builder.Append(".*resources$");
		}
		pattern = builder.ToString();

		ResourceFile tok2 = PatternMatcher.CreateResourceFile(pattern, PatternMatcher.MatchFlags.Pattern);
		AnalysisMatch[] oTokens = new AnalysisMatch[1] { tok2 };
		AnalysisResult oToken = new AnalysisResult(caller, targetMethod, oTokens, true);
		return new AnalysisResult[1] { oToken };
	}
}
