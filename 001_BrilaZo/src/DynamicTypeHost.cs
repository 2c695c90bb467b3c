/*
 * Builds an in-memory type whose methods are P/Invoke stubs into one native library, then calls
 * those stubs by name through reflection. The constructor sets up a run-only dynamic assembly,
 * module and type, each with a fresh GUID name. DefinePInvokeMethod adds stubs to that type, and
 * FinalizeType creates it. Invoke and InvokeWithModifiers work on the created Type, so they need
 * FinalizeType to have run first.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime;
using System.Runtime.InteropServices;

public class DynamicTypeHost
{
    public DynamicTypeHost(string nativeFunctionDLLName)
    {
        this.nativeFunctionDLLName = nativeFunctionDLLName;
        //Create the module builder
        Guid guidAssemb = Guid.NewGuid();
        AssemblyName myAsmName = new AssemblyName(guidAssemb.ToString("N"));
        // Marks the assembly debuggable with optimizations disabled.
        AssemblyBuilder asmb = System.AppDomain.CurrentDomain.DefineDynamicAssembly(myAsmName, AssemblyBuilderAccess.Run);
        System.Type daAttrType = typeof(System.Diagnostics.DebuggableAttribute);
        ConstructorInfo daAttrConstructorDA = daAttrType.GetConstructor(new System.Type[1] {typeof(System.Diagnostics.DebuggableAttribute.DebuggingModes)});
        CustomAttributeBuilder daAttrBuilder = new CustomAttributeBuilder(daAttrConstructorDA, 
                                                                          new object[1] {System.Diagnostics.DebuggableAttribute.DebuggingModes.Default | System.Diagnostics.DebuggableAttribute.DebuggingModes.DisableOptimizations});
        asmb.SetCustomAttribute(daAttrBuilder);
        mb = asmb.DefineDynamicModule(Guid.NewGuid().ToString("N"));
        tb = mb.DefineType(Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// Creates the type only once, so stubs defined after the first call never appear in the type
    /// that Invoke uses.
    /// </summary>
    public void FinalizeType()
    {
        if (typeCreatedClass == null)
            typeCreatedClass = tb.CreateType();
    }

    public Object Invoke(string methodName, Object[] args)
    {
        return InvokeWithModifiers(methodName, args, null);
    }

    public Object InvokeWithModifiers(string methodName, Object[] args, ParameterModifier[] modifiers)
    {
        // Each call creates a fresh instance of the generated type and then invokes the named
        // method with the given arguments.
        if (modifiers != null)
            return typeCreatedClass.InvokeMember(methodName, BindingFlags.InvokeMethod, null, Activator.CreateInstance(typeCreatedClass), args, modifiers, null, null); // gets arguments from argArray 
        else
            return typeCreatedClass.InvokeMember(methodName, BindingFlags.InvokeMethod, null, Activator.CreateInstance(typeCreatedClass), args); // gets arguments from argArray if exists 
    }

    public MethodBuilder DefinePInvokeMethod(string methodName, Type retType, Type[] args)
    {
        // FamANDAssem (2) OR Family (4) gives 6, which is Public access, so the stubs can be found
        // by Invoke.
        MethodBuilder methodBuilder = tb.DefinePInvokeMethod(
            methodName, 
            nativeFunctionDLLName, 
            MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static | MethodAttributes.PinvokeImpl, 
            CallingConventions.Standard, 
            retType, 
            args, 
            CallingConvention.Winapi, 
            CharSet.Auto);
        // PreserveSig hands the native return value back unchanged instead of converting it.
        methodBuilder.SetImplementationFlags(MethodImplAttributes.PreserveSig | methodBuilder.GetMethodImplementationFlags());
        return methodBuilder;
    }

    private string nativeFunctionDLLName;
    private ModuleBuilder mb;
    private TypeBuilder tb;
    private Type typeCreatedClass;
}
