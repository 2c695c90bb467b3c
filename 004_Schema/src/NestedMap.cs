using System.Collections;

/// <summary>
/// The property and event associations of each parent type, with the methods of each association,
/// from which MetadataTables.BuildPropertyAndEventMaps rebuilds the maps.
/// </summary>
public class NestedMap
{
	// parent CodedToken -> Hashtable (HasSemanticsToken -> ArrayList of method CodedTokens)
	private readonly Hashtable parents = new Hashtable();

	public void Add(CodedToken parent, HasSemanticsToken association, CodedToken method)
	{
		Hashtable bucket = parents[parent] as Hashtable;
		if (bucket == null)
			parents[parent] = bucket = new Hashtable();
		ArrayList methods = bucket[association] as ArrayList;
		if (methods == null)
			bucket[association] = methods = new ArrayList();
		methods.Add(method);
	}

	public ICollection GetKeys()
	{
		return parents.Keys;
	}

	public Hashtable GetBucket(CodedToken parent)
	{
		return parents[parent] as Hashtable;
	}
}
