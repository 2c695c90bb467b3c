using System;
using System.Text;
using System.Collections;

///<summary> 
/// Type placement
/// </summary>
public class AssemblyName 
{
	private string text; 
	private ArrayList properties; 
	///<summary>Type placement by name</summary> 
	public AssemblyName(string name) 
	{
		if (name == null) 
		{
			throw new ArgumentNullException(); 
		}
		this.text = name; 
	}

	///<summary>Assembly name</summary> 
	public string GetText()
	{
		return this.text; 
	}

	///<summary>Sets the assembly name</summary> 
	public void SetText(string value)
	{
		this.text = value; 
	}

	///<summary>Add a placement property</summary> 
	public void AddProperty(string name, string value) 
	{
		NameValuePair arg = new NameValuePair(name, value); 
		this.properties = this.properties == null ? new ArrayList() : this.properties; 
		this.properties.Add(arg); 
	}
	///<summary>Returns text representation of this type placement</summary>
	///<returns>Text representation of this type placement</returns>
	public override string ToString() 
	{
		StringBuilder build = new StringBuilder(); 
		build.Append(this.text); 
		if (this.properties != null && this.properties.Count > 0) 
		{
			for (int i = 0; i < this.properties.Count; i++)
			{
				build.Append(", "); 
				build.Append(this.properties[i].ToString()); 
			}
		}
		return build.ToString(); 
	}
}
