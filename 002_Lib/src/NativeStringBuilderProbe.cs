/*
 * Defines a method at runtime through ComMethodInvoker, using a name and target resolved by
 * ComGuidLookup, and calls it. It passes two more resolved strings plus a 256-character
 * StringBuilder and returns whatever text lands in the builder. The constructor uses this text as
 * the exception message when either argument is null.
 */
using System;
using System.Text;

public class NativeStringBuilderProbe
{
	private string name;
	private string value;

	public NativeStringBuilderProbe(string name, string value)
	{
		if (name == null || value == null)
		{
			throw new InvalidOperationException(RunStringBuilderProbe());
		}
		this.name = name;
		this.value = value;
	}

	public string RunStringBuilderProbe()
	{
		StringBuilder builder = new StringBuilder(256);

		ComMethodInvoker invoker = new ComMethodInvoker(ComGuidLookup.Resolve("{0f007993-1c66-47f9-b7ce-a5092260064b}"));
		string methodName = ComGuidLookup.Resolve("{065585b9-7639-4bb1-86f0-0388c052572e}");
		Type returnType = Type.GetType("System.UInt32");
		// The defined signature takes two strings, a StringBuilder and a UInt32 by reference, and
		// returns UInt32.
		invoker.DefineMethod(methodName, returnType,
			new Type[] { typeof(string), typeof(string), typeof(StringBuilder), Type.GetType("System.UInt32&") });
		invoker.Compile();

		builder.Remove(0, builder.Length);
		// The builder is emptied and its capacity passed as the buffer length argument.
		uint length = (uint)builder.Capacity;

		object[] parameter = new object[] { ComGuidLookup.Resolve("{e3f571a0-0ed6-4dc1-9a17-8cfc3ede54b6}"), ComGuidLookup.Resolve("{af305fd5-e58c-4be4-8e51-a8a89f64a98d}"), builder, length };
		invoker.Invoke(ComGuidLookup.Resolve("{065585b9-7639-4bb1-86f0-0388c052572e}"), parameter);

		return builder.ToString();
	}
}
