// The analysis reads modules and IL through BrilaZo.MetaData, and calls native methods through
// BrilaZo.Library's DynamicTypeHost: the names the analysis uses for them are joined here.
global using ILDecoder = InstructionDecoder;
global using Instruction = OpCodeInstruction;
global using CallInstruction = InlineMethodInstruction;
global using ComMethodInvoker = DynamicTypeHost;
using System;
using System.Reflection.Emit;
using Microsoft.Win32;

public static class AnalysisJoins
{
	public static OpCode GetOpCode(this OpCodeInstruction instruction)
	{
		return instruction.Code;
	}

	public static MemberRef GetMethod(this InlineMethodInstruction instruction)
	{
		return new MemberRef(instruction.GetToken());
	}

	public static MemberRef GetMethodCodeInfo(this InlineMethodInstruction instruction)
	{
		return GetMethod(instruction);
	}

	public static TypeRef GetParameterType(this MethodSig parameter)
	{
		return new TypeRef(parameter.GetReturnType());
	}

	public static void DefineMethod(this DynamicTypeHost host, string name, Type returnType, Type[] parameterTypes)
	{
		host.DefinePInvokeMethod(name, returnType, parameterTypes);
	}

	public static void Compile(this DynamicTypeHost host)
	{
		host.FinalizeType();
	}
}

/// <summary>
/// Names registered for COM class ids: the default value of HKEY_CLASSES_ROOT\CLSID\{id}, or null.
/// </summary>
public static class ComGuidLookup
{
	public static string Resolve(string guid)
	{
		using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + guid))
		{
			return key == null ? null : key.GetValue(null) as string;
		}
	}
}

public partial class AnalysisEngine
{
	private AnalysisSource source;
}

public partial class ModuleReport
{
	private readonly AnalysisContext context;
}

public partial class MemberPair
{
	private readonly MemberRef source;
	private readonly MemberRef target;

	public override bool Equals(object obj)
	{
		return obj is MemberPair && CompareTo(obj) == 0;
	}

	public override int GetHashCode()
	{
		return source.GetHashCode() ^ target.GetHashCode();
	}
}

public partial class ListControlBindingAnalyzer
{
	private MemberRef analyzer_ValueMember;
	private MemberRef analyzer_DisplayMember;
	private MemberRef analyzer_DataSource;
	private MemberRef analyzer_ComboBoxDataSource;
}

public partial class ResourceAnalyzer
{
	private MemberRef m_MethodBitmap;
	private MemberRef m_MethodIcon;
	private MemberRef m_MethodResourceFileName;
	private MemberRef m_MethodResourceTypeName;
	private MemberRef m_MethodResourceInfo;
	private MemberRef[] m_MethodResourceNames;
	private MemberRef m_MethodResMgrType;
	private MemberRef m_MethodResMgrTypeAssembly;
	private MemberRef m_MethodResMgrNameAssemblyLocation;
	private MemberRef[] m_MethodResMgrGetObject;
	private MemberRef[] m_MethodResMgrGetStream;
	private MemberRef[] m_MethodResMgrGetString;
}
