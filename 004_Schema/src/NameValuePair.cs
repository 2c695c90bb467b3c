using System;

///<summary>One type placement argument</summary>
public class NameValuePair 
{
	private string name; 
	private string value; 

	///<summary>One type placement parameter</summary> 
	public NameValuePair(string name, string value) 
	{
		if (name == null || value == null) 
		{
			throw new ArgumentNullException(); 
		}
		this.name = name; 
		this.value = value; 
	}

	///<summary>Returns text representation of one placement argument</summary>
	///<returns>Text representation of one placement argument</returns>
	public override string ToString()
	{
		return this.name + "=" + this.value; 
	}
}
