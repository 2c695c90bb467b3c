// The analysis reads modules and IL through BrilaZo.MetaData, and calls native methods through
// BrilaZo.Library's DynamicTypeHost: the names and call forms the analysis uses for them.
global using ComMethodInvoker = DynamicTypeHost;
using System;
using System.Reflection.Emit;

public static class AnalysisExtensions
{
	public static OpCode GetOpCode(this OpCodeInstruction instruction)
	{
		return instruction.Code;
	}

	public static MemberRef GetMethod(this InlineMethodInstruction instruction)
	{
		return new MemberRef(instruction.GetToken());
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
