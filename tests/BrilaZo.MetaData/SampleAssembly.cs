using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;

// Compiles the small assembly the metadata tests read, once as PE32 and once as PE32+ (x64).
public static class SampleAssembly
{
    public const string Source = @"
namespace Sample {
    public class Box<[Mark] T> {
        public T Value;
        public int Count { get; set; }
        public event System.EventHandler Changed;
        public static int Add(int a, int b) { return a + b; }
        public static long Big() { return 1L << 40; }
        public static string Text() { return ""hello""; }
        public static sbyte Negate(sbyte s) { return (sbyte)-s; }
        public static U Id<U>(U u) { return u; }
        public static unsafe int Pin(int[] a) { fixed (int* p = a) { return *p; } }
        public static void VarArgs(__arglist) {}
        public static void CallVarArgs() { VarArgs(__arglist(1, ""a"")); }
        public class Inner {}
    }
    public class MarkAttribute : System.Attribute {}
}";

    public static readonly string Pe32 = Compile("sample32.dll", "/unsafe /optimize+");
    public static readonly string Pe32Plus = Compile("sample64.dll", "/unsafe /optimize+ /platform:x64");

    public static string Compile(string name, string options, string source = Source)
    {
        string path = Path.Combine(Path.GetTempPath(), "brilazo-metadata-" + name);
        var parameters = new CompilerParameters { OutputAssembly = path, CompilerOptions = options };
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
        if (results.Errors.HasErrors)
            throw new InvalidOperationException(results.Errors[0].ToString());
        return path;
    }
}
