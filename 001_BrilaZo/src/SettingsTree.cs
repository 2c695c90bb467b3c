/*
 * Holds configuration as a tree of ConfigurationNode objects under a single root and addresses
 * nodes and values by path strings that PathNavigator splits into segments. For value access, the
 * last segment is the value key and the segments before it locate the node; an empty parent path
 * means the root. Lookups compare against the ConfigurationNode null-node sentinel: FindNode turns
 * a miss into a null return, and GetValue returns null for it. Values, Children and Attributes are
 * indexer objects that read through this tree's root. Load and Save return false unless a subclass
 * overrides them.
 */
using System;
using System.Collections;
using System.Diagnostics;

[ System.Reflection.DefaultMember ( "Item" ) ]
public class SettingsTree {
	string name;
	protected ConfigurationNode rootNode;
	
	public readonly ValueAccessor Values;
	public readonly ChildAccessor Children;
	public readonly AttributeAccessor Attributes;
	
	/// <summary>
	/// Handler lists behind the public events. The protected On... methods raise them, passing
	/// EventArgs.Empty, except nodeChanged, which receives the caller's NodeChangeEventArgs.
	/// </summary>
	EventHandler nodeChanged;
	EventHandler changing;
	EventHandler changed;
	EventHandler opening;
	EventHandler closing;
	
	public SettingsTree():this(string.Empty){
	}
	
	public SettingsTree(string name){
		this.Values		= new ValueAccessor( this );
		this.Children	= new ChildAccessor( this );
		this.Attributes	= new AttributeAccessor( this );

		this.name = name;
		this.rootNode = new ConfigurationNode( name );
	}
	
	/// <summary>
	/// Setting RootName changes only the stored name; the root node created in the constructor
	/// keeps the name it was given.
	/// </summary>
	public string RootName {
		get {
			return name;
		}
		
		set{
			name = value;
		}
	}
	
	internal ConfigurationNode RootNode { 
		get {
			return rootNode;
		}
	}
	
	public string Culture {
		get{
			return this.rootNode.GetCulture();
		}
		set{
			this.rootNode.SetCulture( value );
		}
	}
	
	/// <summary>
	/// For a path with segments A, B, K: the navigator moves to K, the path rebuilt from it finds
	/// node A/B, and K is read there. A one-segment path reads K from the root, and an empty path
	/// returns null.
	/// </summary>
	public object GetValue(string name) {
		PathNavigator path=new PathNavigator( name );
		
		if( path.GetSegmentCount() == 0 ) {
			return null;
		}
		
		string key = path.GetLastSegment();
		
		path.MoveToLast();
		
		
		PathNavigator newPath = new PathNavigator( path.BuildPath() );
		ConfigurationNode target;

		if( newPath.GetSegmentCount() == 0 ) {
			target = this.rootNode;
		}
		else {
			target = this.rootNode.FindNode( newPath );	
		}
		
		// A missing parent node gives null rather than an exception.
		if( target == ConfigurationNode.GetNullNode() ) {
			return null;
		}
		
		return target.GetValue( key );
	}
	
	/// <summary>
	/// A null value removes the key instead of storing null, and an empty path throws
	/// ArgumentException.
	/// </summary>
	public void SetValue(string name, object value) {
		PathNavigator path=new PathNavigator( name );
		
		if( path.GetSegmentCount() == 0 ) {
			throw new ArgumentException("No configuration path specified");
		}
		
		string key = path.GetLastSegment();
		
		ConfigurationNode target=null;
		
		// With one segment, the key lives on the root node.
		if( path.GetSegmentCount() == 1 ) {
			target=this.rootNode;
		}
		else {
			path.MoveToLast();
			
			PathNavigator newPath=new PathNavigator( path.BuildPath() );
		
			ConfigurationNode configNode = this.rootNode.FindNode( newPath );
		
			// Missing intermediate nodes are created here. The navigator is rewound to its first
			// segment first, so GetOrAddNode starts from the top of the path.
			if( configNode == ConfigurationNode.GetNullNode() ) {
				newPath.MoveToFirst();
				configNode = this.rootNode.GetOrAddNode( newPath );
			}
			
			target = configNode;
		}
		
		if( target != null ) {
			if( value != null ) {
				target.SetValue( key, value );
			}
			else {
				target.RemoveValue( key );
			}
		}
		else {
			throw new InvalidOperationException("Unable to create or find target node");
		}
	}
	
	public event EventHandler NodeChanged {
		// Synchronized accessors lock this SettingsTree instance while they change the handler
		// list; the other events below work the same way.
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		add{
			this.nodeChanged += value;
		}
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		remove{
			this.nodeChanged -= value;
		}
	}
	
	public event EventHandler Changing {
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		add{
			this.changing += value;
		}
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		remove{
			this.changing -= value;
		}
	}
	
	
	public event EventHandler Changed {
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		add{
			this.changed += value;
		}
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		remove{
			this.changed -= value;
		}
	}
	
	public event EventHandler Opening {
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		add{
			this.opening += value;
		}
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		remove{
			this.opening -= value;
		}
	}
	
	public event EventHandler Closing {
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		add{
			this.closing += value;
		}
		[ System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ) ]
		remove{
			this.closing -= value;
		}
	}
	
	protected virtual void OnChanging() {
		if( this.changing != null ) {
			this.changing( this , EventArgs.Empty );
		}
	}
	
	protected virtual void OnChanged() {
		if( this.changed != null ) {
			this.changed( this , EventArgs.Empty );
		}
	}
	
	protected virtual void OnOpening() {
		if( this.opening != null ) {
			this.opening( this , EventArgs.Empty );
		}
	}
	
	protected virtual void OnClosing() {
		if( this.closing != null ) {
			this.closing( this , EventArgs.Empty );
		}
	}
	
	/// <summary>
	/// Unlike the other raisers, this one is not virtual and forwards the caller's arguments, for
	/// example NodeChangeEventArgs.Empty.
	/// </summary>
	protected void OnNodeChanged(NodeChangeEventArgs ne) {
		if ( nodeChanged != null ) {
			nodeChanged( this , ne );
		}
	}
	
	/// <summary>
	/// The base tree has no storage behind it, so false means nothing was loaded; Save below works
	/// the same way.
	/// </summary>
	public virtual bool Load() {
		return(false);
	}
	
	public virtual bool Save() {
		return(false);
	}
	
	/// <summary>
	/// Turns the null-node sentinel into null, so callers can test the result with a null check.
	/// </summary>
	public ConfigurationNode FindNode(string path) {
		ConfigurationNode node=this.rootNode.FindNode( new PathNavigator( path ) );
		
		if( node != ConfigurationNode.GetNullNode() ) {
			return node;
		}
		
		return(null);
	}
	
	/// <summary>
	/// The last segment names the node to remove, and the parent path rebuilt before it must be
	/// non-empty. So a one-segment path returns false, as does an empty one. True means the parent
	/// was found and its RemoveNode was called.
	/// </summary>
	public bool RemoveNode(string path) {
		PathNavigator newPath=new PathNavigator( path );
		
		if( newPath.GetSegmentCount() == 0 ) {
			TraceController.WriteTrace(TraceLevel.Warning,"ConfigurationNode.RemoveNode(): attempt to delete root node!");
			return(false);
		}
		
		newPath.MoveToLast();
		
		string nodeName = newPath.GetCurrentSegment();
		
		string nodePath=newPath.BuildPath();
		
		if( nodePath.Length > 0  ) {
			PathNavigator node=new PathNavigator( nodePath );
			
			ConfigurationNode cNode = this.rootNode.FindNode( node );
			
			
			if( cNode != ConfigurationNode.GetNullNode() ) {
				cNode.RemoveNode( nodeName );
				
				return(true);
			}
		}
		
		return(false);
	}
	
	/// <summary>
	/// Delegates to the root node's Clear; the root object remains the same instance that RootNode
	/// returns.
	/// </summary>
	public void Reset() {
		this.rootNode.Clear();
	}
	
	/// <summary>
	/// Each accessor resolves its path from the shared root: Values yields the node's value keys,
	/// Children its child nodes, and Attributes its values.
	/// </summary>
	public class ValueAccessor {
		SettingsTree home;
		
		public ValueAccessor( SettingsTree tree ) {
			home = tree;
		}
		
		/// <summary>
		/// IndexerName sets only the indexer's metadata name; C# callers still write
		/// tree.Values[path].
		/// </summary>
		[ System.Runtime.CompilerServices.IndexerName ( "ValueItems" ) ]
		public ICollection this[string name] {
			get {
				ConfigurationNode node = home.rootNode.FindNode( new PathNavigator( name ) );
				
				AssertHelper.Assert( node != null );
				
				return node.GetValueKeys();
			}
		}
	}
	
	public class ChildAccessor {
		SettingsTree home;
		
		public ChildAccessor( SettingsTree tree ) {
			home = tree;
		}
		
		[ System.Runtime.CompilerServices.IndexerName ( "ChildItems" ) ]
		public ICollection this[string name] {
			get {
				ConfigurationNode node = home.rootNode.FindNode( new PathNavigator( name ) );
				
				AssertHelper.Assert( node != null );
				
				return node.GetChildNodes();
			}
		}
	}
	
	public class AttributeAccessor {
		SettingsTree home;
		
		public AttributeAccessor( SettingsTree tree ) {
			home = tree;
		}
		
		[ System.Runtime.CompilerServices.IndexerName ( "AttributeItems" ) ]
		public ICollection this[string name] {
			get {
				ConfigurationNode node = home.rootNode.FindNode( new PathNavigator( name ) );
				
				AssertHelper.Assert( node != null );
				
				return node.GetValues();
			}
		}
	}
}
