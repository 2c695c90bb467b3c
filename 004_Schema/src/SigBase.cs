/// <summary>
/// Base class for pointing to a location in the tables
/// </summary>
public abstract class SigBase : IVisitable 
{
	/// <summary>
	/// Length in the constant pool
	/// </summary>
	public abstract uint GetByteLength();

	/// <summary>
	/// Visit me
	/// </summary>
	public abstract void Accept(ISignatureVisitor v);

	/// <summary>SigBase constructor</summary> 
	public SigBase(BlobEntry reflection)
	{
		this.context = reflection;
	}

	/// <summary>
	/// Parent view
	/// </summary>
	protected BlobEntry context; 

	/// <summary>
	/// Parent view
	/// </summary>
	public BlobEntry GetContext()
	{
		return this.context; 
	}
}
