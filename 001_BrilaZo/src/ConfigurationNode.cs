using System;
using System.Collections;
using System.Collections.Specialized;


/// <summary>
/// Very primitive hierarchical Nodes with a string → object map.
/// Is its own Null Node, similar to System.DBNull.
/// </summary>
[System.Reflection.DefaultMember("Item")]
public class ConfigurationNode
{
	// Represents the null node, similar to System.DBNull
    private static readonly ConfigurationNode null_node = new ConfigurationNode("<null node>");

    internal ConfigurationNode(string name)
    {
        this.name = name;
    }

    public string GetName()
    {
        return name;
    }

    public static ConfigurationNode GetNullNode()
    {
        return null_node;
    }

    public object GetValue(string key)
    {
        return values[key];
    }

    public void SetValue(string key, object value)
    {
        AssertHelper.Assert(this != null_node);
        values[key] = value;
    }

    public ICollection GetChildNodes()
    {
        return nodes.Values;
    }

    public ICollection GetValueKeys()
    {
        return values.Keys;
    }

    public ICollection GetValues()
    {
        return values.Values;
    }

    public string GetCulture()
    {
        return this.workingCulture;
    }

    public void SetCulture(string culture)
    {
        this.workingCulture = culture;
    }

    public bool HasChildNodes()
    {
        return nodes.Count != 0;
    }

    public bool HasValues()
    {
        return values.Count != 0;
    }

    public bool IsEmpty()
    {
        return !HasChildNodes() && !HasValues();
    }

    public ConfigurationNode FindNode(PathNavigator path)
    {
        if (path.GetSegmentCount() == 0 || (path.GetSegmentCount() == 1 && path.GetCurrentSegment().Length == 0))
            return this;   // path expired; desired node found.  

        AssertHelper.Assert(!path.IsOutOfRange());
        string k = path.GetCurrentSegment();
        AssertHelper.Assert(k.Length > 0);
        if (!nodes.Contains(k)) return ConfigurationNode.GetNullNode();
        
        path.MoveNext();
        if (path.IsOutOfRange()) return nodes[k] as ConfigurationNode;
        else
        {
            ConfigurationNode dirNode = nodes[k] as ConfigurationNode;
            return dirNode.FindNode(path);
        }
    }

    public ConfigurationNode GetOrAddNode(PathNavigator path)
    {
        AssertHelper.Assert(this != null_node);
        if (path.GetSegmentCount() == 0)
            return this;   // path expired; desired node found.  

        string name = path.GetCurrentSegment();  // maintain invariant: name will be != 0 length.
        if (name.Length == 0)
        {
            throw new NotSupportedException("Cannot specify an empty string as a node name");
        }

        ConfigurationNode child = null;
        bool exists = nodes.Contains(name);
        if (exists)
            child = nodes[name] as ConfigurationNode;
        else
        {
            child = new ConfigurationNode(name);
            nodes.Add(name, child);
        }

        path.MoveNext();
        if (path.IsOutOfRange()) return child;  // path used up; child is the desired node
        else return child.GetOrAddNode(path);      // recurse to do rest of path: child becomes root of traversal.
    }

    public void RemoveNode(string name)
    {
        AssertHelper.Assert(this != null_node);  // trying to affect the Null Node is an error...
        nodes.Remove(name);
    }

    public void RemoveValue(string key)
    {
        AssertHelper.Assert(this != null_node);  // trying to affect the Null Node is an error...
        values.Remove(key);
    }

    public void Clear()
    {
        nodes.Clear();
        values.Clear();
    }

    private string name;
    private string workingCulture = string.Empty;
    private HybridDictionary nodes = new HybridDictionary(true);
    private HybridDictionary values = new HybridDictionary(true);
}
