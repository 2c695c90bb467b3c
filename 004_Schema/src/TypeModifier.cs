using System;
using System.Text; 

/// <summary>
/// One modifier applied to a type name
/// </summary>
public abstract class TypeModifier
{
	/// <summary>
	/// Protected constructor
	/// </summary>
	protected TypeModifier()
	{
	}
}

/// <summary> 
/// Pointer modifier
/// </summary>
public class PointerModifier : TypeModifier
{
	///<summary>Pointer modifier text</summary> 
	public override string ToString() 
	{
		return "*"; 
	}
	/// <summary>
	/// Constructor
	/// </summary>
	public PointerModifier() {}

}
/// <summary> 
/// By-reference modifier
/// </summary>
public class ByRefModifier : TypeModifier 
{ 
	/// <summary>By-reference modifier text</summary> 
	public override string ToString() 
	{
		return "&"; 
	}
	/// <summary>
	/// By-reference modifier constructor
	/// </summary>
	public ByRefModifier() {}
}
/// <summary>
/// Array modifier by rank
/// </summary>
public class ArrayModifier : TypeModifier 
{
	private readonly uint rank; 

	///<summary>Specified by-rank array </summary>
	public ArrayModifier(uint rank)
	{
		this.rank = rank; 
	}

	/// <summary>
	/// Rank of this array 
	/// </summary>
	public uint GetRank()
	{
		return this.rank; 
	}

	///<summary>Text of this array modifier</summary>
	public override string ToString() 
	{
		StringBuilder builder = new StringBuilder(); 
		builder.Append('['); 
		if (this.rank > 1)
		{
			builder.Append(',', (int)this.rank - 1); 
		}
		builder.Append(']'); 
		return builder.ToString(); 
	}
}
