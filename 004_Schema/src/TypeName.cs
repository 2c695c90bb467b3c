using System;
using System.Text;
using System.Collections;

/// <summary>
/// Fully qualified type name
/// </summary>
public class TypeName 
{
	private string namespaceName; 
	private string name; 
	private ArrayList nestedTypes; 
	private ArrayList modifiers; 
	private string fullName; 

	/// <summary>
	/// Namespace of the type
	/// </summary>
	public string GetNamespace()
	{
		return this.namespaceName; 
	}

	/// <summary>
	/// Sets the namespace of the type
	/// </summary>
	public void SetNamespace(string value)
	{
		this.namespaceName = value; 
	}
	
	/// <summary>
	/// Text representation of the type name (without inner type names)
	/// </summary>
	public string GetName()
	{
		return this.name; 
	}

	/// <summary>
	/// Sets the type name (without inner type names)
	/// </summary>
	public void SetName(string value)
	{
		this.name = value; 
	}

	///<summary>Add a nested type below</summary> 
	public void AddNestedType(TypeName name) 
	{
		if (name == null)
		{
			throw new ArgumentNullException(); 
		}
		this.nestedTypes = this.nestedTypes == null ? new ArrayList() : this.nestedTypes; 
		this.nestedTypes.Add(name); 
	}

	///<summary>Add a type modifier</summary> 
	public void AddModifier(TypeModifier arg) 
	{
		if (arg == null)
		{
			throw new ArgumentNullException(); 
		}
		this.modifiers = this.modifiers == null ? new ArrayList() : this.modifiers; 
		this.modifiers.Add(arg); 
	}

	/// <summary>
	/// Text representation of the full type name
	/// </summary>
	/// <remarks>It is reconstructed from the namespace and the name
	/// unless a full name was set
	/// </remarks>
	private string GetFullName()
	{
		if (this.fullName != null) 
		{
			return this.fullName; 
		}
		StringBuilder build = new StringBuilder(); 
		build.Append(this.name); 
		build.Replace('.', '+'); 
		if (this.namespaceName != null && this.namespaceName.Length > 0) 
		{
			build.Insert(0, '.'); 
			build.Insert(0, this.namespaceName); 
		}
		return build.ToString(); 
	}

	///<summary>Sets the type name</summary> 
	private void SetFullName(string source)
	{
		int location = source.LastIndexOf('.'); 
		this.namespaceName = location != -1 ? source.Substring(0, location) : string.Empty; 
		this.name = location != -1 ? source.Substring(location + 1) : source; 
		this.fullName = source; 
	}
	/// <summary>
	/// Replace nested types wherever it needs to be
	/// </summary>
	/// <param name="source">Previous full type name</param>
	/// <param name="target">Replace type name</param>
	/// <returns>If there was a replacement</returns>
	public bool Replace(string source, string target) 
	{
		bool replaced = false; 
		if (this.GetFullName() == source) 
		{
			this.SetFullName(target); 
			replaced = true; 
		}
		if (this.nestedTypes != null)
		{
			foreach (TypeName type in this.nestedTypes) 
			{
				if (type.Replace(source, target))
				{
					replaced = true; 
				}
			}
		}
		return replaced; 
	}
	///<summary>returns string representation of this name</summary>
	///<returns> string representation of this name</returns>
	public override string ToString() 
	{
		StringBuilder build = new StringBuilder(); 
		build.Append(this.name); 
		build.Replace('.', '+'); 
		if (this.namespaceName != null && this.namespaceName.Length > 0) 
		{
			build.Insert(0, '.'); 
			build.Insert(0, this.namespaceName); 
		}
		if (this.nestedTypes != null && this.nestedTypes.Count > 0)
		{
			build.Append('['); 
			for (int i = 0; i < this.nestedTypes.Count; i++)
			{
				TypeName name = this.nestedTypes[i] as TypeName; 
				if (name == null)
				{
					return string.Empty; 
				}
				build.Append(name.ToString()); 
				if (i < this.nestedTypes.Count - 1)
				{
					build.Append(','); 
				}
			}
			build.Append(']'); 
		}
		if (this.modifiers != null)
		{
			foreach (TypeModifier modifier in this.modifiers) 
			{
				build.Append(modifier.ToString()); 
			}
		}

		return build.ToString(); 
	} 
}
