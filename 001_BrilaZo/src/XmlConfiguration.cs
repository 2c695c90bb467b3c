/*
 * Persists a ConfigurationNode tree to an XML file and reads it back. Load validates the file
 * against a schema embedded in the assembly, finds the Configuration element and its first Node
 * element, then fills the tree through the recursive LoadNode. Save writes the Configuration
 * element and hands the root node to the recursive SaveNode. Each value is stored as a type name
 * plus text produced by that type's TypeConverter, using a culture that starts at the root node's
 * culture and changes wherever a node names another one. Load and Save each bracket their work
 * with paired base-class notifications, which also run on failure.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.ComponentModel;
using System.Xml.Schema;
using System.Reflection;
using System.IO;
using System.Diagnostics;

public class XmlConfiguration : SettingsTree
{
    private const string NamespaceURI = "urn:xmlns:brilazo-com:configuration";
    private const string RootNodeName = "Configuration";
    private const string NodeNodeName = "Node";
    private const string KeyNodeName = "Key";
    private const string TypeAttributeName = "type";
    private const string NameAttributeName = "name";
    private const string CultureAttributeName = "culture";
    private const string ValueAttributeName = "value";
    /// <summary>
    /// Path of the XML file read by Load and written by Save. It is changed through the RootName
    /// setter, LoadFrom and SaveAs.
    /// </summary>
    private string filename;

    public XmlConfiguration(string configFile, string name) : base(name)
    { 
        this.filename = configFile;
        // Defaults the culture to the current culture's name, for example "en-US".
        Culture = System.Globalization.CultureInfo.CurrentCulture.Name;
    }

    // Create an independent duplicate of the given XmlConfiguration
    public XmlConfiguration(XmlConfiguration duplicatee)
    {
        // Copies by round trip: the source is saved to a temporary file and this instance loads
        // it. The temporary file is deleted, and then both instances point back at the source's
        // original file path.
        string oldFilename = duplicatee.GetFilePath();
	    string tempFilename = System.IO.Path.GetTempFileName();

	    // The RootName setter only changes the file path, so this redirects the source's Save to
	    // the temporary file.
	    duplicatee.RootName = tempFilename;
	    if (!duplicatee.Save())
	    {
		    duplicatee.RootName = oldFilename;
		    // On failure the source's file path is restored before throwing.
		    throw new Exception();
	    }

	    RootName = tempFilename;
	    if (!Load())
	    {
		    duplicatee.RootName = oldFilename;
		    System.IO.File.Delete(tempFilename);
		    throw new Exception();
	    }
        System.IO.File.Delete(tempFilename);

	    duplicatee.RootName = RootName = oldFilename;
        // Reading duplicatee.RootName yields its tree name, not its file path, so this copies the
        // tree name into the base.
        base.RootName = duplicatee.RootName;
        Culture = duplicatee.Culture;
    }

    public string GetFilePath()
    {
        return filename;
    }

    // Reading yields the tree's root name; assigning sets the file path.
    public new string RootName
    {
        get { return base.RootName; }
        set { filename = value; }
    }

    public override bool Load() 
    {
        base.OnChanging();

        XmlTextReader reader = null;
        XmlValidatingReader validator = null;
        XmlReader schemaReader = null;
        
        try
        {
            // A missing file returns false. The finally block still removes the resolve handler
            // and raises the changed notification.
            if (!File.Exists(filename)) return false;

            // Open and validate the config file
            reader = new XmlTextReader(filename);
            validator = new XmlValidatingReader(reader);
	        // The schema is read from a manifest resource and registered under the same namespace
	        // that Save declares.
	        schemaReader = new XmlTextReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("BrilaZo.TreeConfiguration.xsd"));
            validator.Schemas.Add(NamespaceURI, schemaReader);
            validator.ValidationType = System.Xml.ValidationType.Schema;
            // Because a handler is attached, schema violations are reported to OnValidationEvent
            // instead of being thrown, so an invalid file can still load.
            validator.ValidationEventHandler += new ValidationEventHandler(OnValidationEvent);

            // then read it
            XPathDocument doc = new XPathDocument(validator);
            XPathNavigator nav = doc.CreateNavigator();

            // Search for the Configuration element node
            bool result = false;
            nav.MoveToRoot();
            if (nav.MoveToFirstChild())
            {
                // Skips non-element siblings, such as comments or processing instructions, until
                // the Configuration element is reached.
                while ((nav.NodeType != XPathNodeType.Element) || (nav.Name != RootNodeName))
                {
                    if (!nav.MoveToNext()) return false;
                }

                // Get the root node
                if (nav.MoveToFirstChild())
                {
                    // Only the first Node child of Configuration is read, and its name attribute
                    // is ignored. Its children become children of rootNode.
                    while ((nav.NodeType != XPathNodeType.Element) || (nav.Name != NodeNodeName))
                    {
                        if (!nav.MoveToNext()) return false;
                    }

                    // Lets Type.GetType in LoadNode resolve assembly names against assemblies
                    // already loaded in this domain.
                    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(MyResolveHandler);
                    string culture = nav.GetAttribute(CultureAttributeName, String.Empty);
                    // A culture attribute on the root Node overrides the root node's culture. When
                    // neither is set, values are parsed with CurrentCulture.
                    if (culture.Length > 0) rootNode.SetCulture(culture);   
                    CultureInfo tempCulture = (rootNode.GetCulture().Length > 0) ? new CultureInfo(rootNode.GetCulture()) : CultureInfo.CurrentCulture;
                    result = LoadNode(rootNode, nav, tempCulture);
                }
            }
            return result;
        }
        catch (XmlException ex)
        {
            TraceController.WriteTrace(TraceLevel.Error, "Xmlconfiguration.Load() exception: " + ex.ToString());
            return false;
        }
        catch (XPathException ex)
        {
            TraceController.WriteTrace(TraceLevel.Error, "XmlConfiguration.Load() exception: " + ex.ToString());
            return false;
        }
        finally
        {
            if (reader != null) reader.Close();
            if (validator != null) validator.Close();
            if (schemaReader != null) schemaReader.Close();
            // Removing an equal delegate detaches the handler added above. If it was never added,
            // the removal does nothing.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(MyResolveHandler);

            base.OnChanged();
        }
    }

    /// <summary>
    /// Returns the loaded assembly whose simple name equals the requested name, or null so that
    /// normal resolution fails.
    /// </summary>
    private Assembly MyResolveHandler(object sender, ResolveEventArgs args)
    {
        AppDomain domain = (AppDomain) sender;
        Assembly[] assemblies =  domain.GetAssemblies();
        foreach (Assembly ass in assemblies)
        {
            if (ass.GetName().Name == args.Name)
            {
                return ass;
            }
        }
        return null;
    }

    public override bool Save()
    {
        base.OnOpening();

        System.IO.FileStream fs = null;
        System.IO.StreamWriter sw = null;
        XmlTextWriter xw = null;

        try
        {
            // save it
            System.IO.FileInfo file = new System.IO.FileInfo(filename);
            // CreateNew (1) OR Truncate (5) gives 5, which is Truncate, so an existing file is
            // overwritten. For a new file, its folder is created first.
            System.IO.FileMode fileMode = System.IO.FileMode.CreateNew;
            if (file.Exists)
            {
                fileMode |= System.IO.FileMode.Truncate;
            }
            else
            {
                System.IO.Directory.CreateDirectory(file.DirectoryName);
            }

            fs = file.Open(fileMode, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
            sw = new System.IO.StreamWriter(fs, System.Text.Encoding.UTF8);
            xw = new XmlTextWriter(sw);

            xw.Formatting = Formatting.Indented;
            xw.Namespaces = true;
            xw.WriteStartDocument();
            xw.WriteStartElement(RootNodeName);
            // Writes the base tree name, which Load does not read back.
            xw.WriteAttributeString(NameAttributeName, RootName);
            xw.WriteAttributeString("version", "1.0");
            // Declares the schema namespace as the default namespace, so the unprefixed elements
            // belong to it when Load validates them.
            xw.WriteAttributeString("xmlns", null, null, XmlConfiguration.NamespaceURI);
            xw.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");

            CultureInfo tempCulture = (rootNode.GetCulture().Length > 0) ? new CultureInfo(rootNode.GetCulture()) : CultureInfo.CurrentCulture;
            SaveNode(rootNode, xw, tempCulture);

            xw.WriteEndElement();
            xw.WriteEndDocument();
        }
        catch (XmlException ex)
        {
            TraceController.WriteTrace(TraceLevel.Error, "XmlConfiguration.Save() exception: " + ex.ToString());
            return false;
        }
        catch (XPathException ex)
        {
            TraceController.WriteTrace(TraceLevel.Error, "XmlConfiguration.Save() exception: " + ex.ToString());
            return false;
        }
        finally
        {
            // Closing the StreamWriter flushes buffered text to the file before the stream is
            // closed. Exceptions other than XmlException and XPathException are not caught and
            // leave Save by exception after this cleanup.
            if (sw != null) sw.Close();
            if (xw != null) xw.Close();
            if (fs != null) fs.Close();

            base.OnClosing();
        }

        // Reached only when no XML or XPath exception occurred.
        return true;
    }
    
    public void CopyFrom(XmlConfiguration other)
    {
        // Copying onto itself would Reset the very tree it is about to take, so that case is
        // ignored.
        if (this == other) return;
        
        Reset();
        // Takes the other instance's tree through its RootNode property, then announces the
        // change.
        rootNode = other.RootNode;
        OnNodeChanged(NodeChangeEventArgs.Empty);
    }

    public bool LoadFrom(string f)
    {
        // The new path is kept even when loading fails.
        filename = f;
        return this.Load();
    }

    protected bool LoadNode(ConfigurationNode parent, XPathNavigator nav, CultureInfo tempCulture)
    {
        // The navigator moves down to the first child here. Each path through the loop must leave
        // it on an element at this level, so that MoveToNext continues among siblings.
        for (bool n = nav.MoveToFirstChild(); n; n = nav.MoveToNext())
        {
            // Only want to look at elements
            if (nav.NodeType == XPathNodeType.Element)
            {
                if (nav.Name == NodeNodeName) // If it is a node, read its name attribute and then recurse.
                {
                    string s = nav.GetAttribute(NameAttributeName, string.Empty);
                    PathNavigator p = new PathNavigator(s);
                    // The name attribute is treated as a path. GetOrAddNode creates or reuses a
                    // node for each segment, so two Node elements with the same name merge their
                    // contents into one node.
                    ConfigurationNode childNode = parent.GetOrAddNode(p);
                    string culture = nav.GetAttribute(CultureAttributeName, String.Empty);
                    childNode.SetCulture(culture);
                    bool hasChildren = nav.HasChildren;
                    // A child whose culture differs from the inherited one, compared
                    // case-insensitively, parses its subtree with its own culture. For example,
                    // under de-DE a Double value "1,5" becomes 1.5. Otherwise the inherited
                    // culture is passed down.
                    if ((childNode.GetCulture().Length > 0) && 
                        (String.Compare(childNode.GetCulture(), tempCulture.Name, true) != 0))
                        LoadNode(childNode, nav, new CultureInfo(childNode.GetCulture()));
                    else
                        LoadNode(childNode, nav, tempCulture);
                    // The recursive call leaves the navigator on this element's last child, so it
                    // is moved back to the element. With no children, MoveToFirstChild failed and
                    // the navigator never left.
                    if (hasChildren) nav.MoveToParent();
                }
                else if (nav.Name == KeyNodeName)  // If it is a key node, get the name, type and value attributes
                {
                    string name = nav.GetAttribute(NameAttributeName, string.Empty);
                    string type = nav.GetAttribute(TypeAttributeName, string.Empty);
                    string value = nav.GetAttribute(ValueAttributeName, string.Empty);

                    object obj = null;

                    // Load the data, using this type converter, rather than the serializer
                    System.Type temptype = System.Type.GetType(type, false); // Second arg = throw on error
                    if (temptype != null)
                    {
                        TypeConverter temptypeconverter = TypeDescriptor.GetConverter(temptype);
                        AssertHelper.Assert(temptypeconverter != null && temptypeconverter.CanConvertFrom(typeof(string)));
                        // Parses the text with the culture in effect for this node, which is the
                        // same culture SaveNode used to write it.
                        obj = temptypeconverter.ConvertFromString(null, tempCulture, value);
                    }
                    if (obj != null)
                        parent.SetValue(name, obj);
                    else
                        TraceController.WriteTrace(TraceLevel.Error, "XmlConfiguration.Loadnode(): couldn't construct object from type " + type);
                }
                else
                {
                    TraceController.WriteTrace(TraceLevel.Warning, "XmlConfiguration.Loadnode(): unknown element: " + nav.Name);
                }
            }
        }
        // Always true, so Load reports success once the root Node element is found.
        return true;
    }

    public bool SaveAs(string f)
    {
        filename = f;
        return this.Save();
    }
    
    protected bool SaveNode(ConfigurationNode n, XmlTextWriter writer, CultureInfo tempCulture)
    {
        // Nodes with neither values nor children are not written, so empty branches vanish after a
        // save and load.
        if (n.IsEmpty()) return true;

        writer.WriteStartElement(NodeNodeName);
        writer.WriteAttributeString(NameAttributeName, n.GetName());
        // Culture is written only for nodes that set one, and LoadNode inherits it downward in the
        // same way.
        if (n.GetCulture().Length > 0) writer.WriteAttributeString(CultureAttributeName, n.GetCulture());
        CultureInfo nodeTempCulture;
        if ((n.GetCulture().Length > 0)  && 
            (String.Compare(n.GetCulture(), tempCulture.Name, true) != 0))
            nodeTempCulture = new CultureInfo(n.GetCulture());
        else
            nodeTempCulture = tempCulture;
        foreach (ConfigurationNode childNode in n.GetChildNodes()) 
        {
            // Child nodes are written before this node's keys. LoadNode accepts either order.
            SaveNode(childNode, writer, nodeTempCulture);
        }
        
        foreach (string key in n.GetValueKeys()) 
        {
            object obj = n.GetValue(key);
            string objTypeName = obj.GetType().FullName;

            TypeConverter typeConverter = TypeDescriptor.GetConverter(obj.GetType());
            // A value whose type cannot convert to string is traced and left out of the file.
            if ((typeConverter == null) || (!typeConverter.CanConvertTo(typeof(String))))
            {
                TraceController.WriteTrace(TraceLevel.Error, "XmlConfiguration.SaveNode(): failed to convert type " + objTypeName);
                continue;
            }

            string str = typeConverter.ConvertToString(null, nodeTempCulture, obj);
            writer.WriteStartElement(KeyNodeName);
            writer.WriteAttributeString(NameAttributeName, key);
            // Type is written as the full name, a comma and the assembly's simple name.
            // Type.GetType in LoadNode reads this form back, with MyResolveHandler matching the
            // simple name.
            writer.WriteAttributeString(TypeAttributeName, obj.GetType().FullName + ", " + obj.GetType().Assembly.GetName().Name);
            writer.WriteAttributeString(ValueAttributeName, (str != null) ? str : String.Empty);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        return true;
    }

    /// <summary>
    /// Validation problems are traced at the matching level only. They do not stop Load.
    /// </summary>
    protected void OnValidationEvent(object sender, ValidationEventArgs args)
    {
        if (args.Severity == XmlSeverityType.Warning)
            TraceController.WriteTrace(TraceLevel.Warning, args.Message);
        else if (args.Severity == XmlSeverityType.Error)
            TraceController.WriteTrace(TraceLevel.Error, args.Message);
    }
}
