using System;

///<summary>Full name of a type</summary>
public class TypeRefName
{
	private TypeName typeName; 
	private AssemblyName assemblyName; 

	///<summary>Full name of a type by name and assembly</summary> 
	public TypeRefName(TypeName name, AssemblyName args) 
	{
		if (name == null) 
		{
			throw new ArgumentNullException(); 
		}
		this.typeName = name; 
		this.assemblyName = args; 
	}

	///<summary>Replace nested name</summary> 
	public bool ReplaceName(string source, string target) 
	{
		return this.typeName.Replace(source, target); 
	}

	///<summary>Returns text representation of the full type name</summary>
	///<returns>text representation of the full type name</returns>
	public override string ToString() 
	{
		if (this.assemblyName != null)
		{
			return this.typeName.ToString() + ", " + this.assemblyName.ToString();
		}
		return this.typeName.ToString(); 
	}
}
