/*
 * Collects an exception's details, the runtime environment and a list of assemblies as text lines,
 * then shows them in a modal ErrorReportForm that also receives the SMTP settings and mail
 * headers. ReportException runs the whole sequence: optional trace output, then ClearMessages,
 * BuildReport and ShowErrorDialog. Every exception is swallowed, so a failure while reporting
 * never reaches the caller. AppendLine formats each line in the shared lineBuilder and copies it
 * into messages. GetFileVersions reuses the same builder, so neither may run while the other is
 * part-way through a line. The TRACE define keeps the Trace.WriteLine calls in this file compiled
 * in.
 */
#define TRACE

using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;

public class ErrorReporter {
	private Assembly fAssembly;
	/// <summary>
	/// Report lines in the order they were appended; cleared at the start of each report and copied
	/// into a new array for MessageLines and for the dialog.
	/// </summary>
	protected readonly ArrayList messages;
	protected readonly StringBuilder lineBuilder;
	
	/// <summary>
	/// When false, ReportException still writes trace output but builds and shows nothing.
	/// </summary>
	private bool fReportingEnabled;
	private SmtpSettings fSmtpSettings;
	private MailHeaders fMailHeaders;
	
	private IWin32Window fOwner;
	private ResourceLocalizer fLocalizer;
	private string fContactInfo;
	private ResourceManager fResources;
	private string fAppTitle;
	private Icon fIcon;
	
	/// <summary>
	/// Null turns trace output off; otherwise any level from Error upward (Error, Warning, Info,
	/// Verbose) lets ReportException trace.
	/// </summary>
	private TraceSwitch fTraceSwitch;
	
	public ErrorReporter()
		: this( null, null ) {
	}
	
	/// <summary>
	/// Null arguments are replaced with default-constructed settings and headers.
	/// </summary>
	public ErrorReporter( SmtpSettings smtpSettings, MailHeaders mailHeaders ) {
		this.messages = new ArrayList();
		this.lineBuilder = new StringBuilder();
		
		this.fReportingEnabled = true;
		this.fSmtpSettings = ( smtpSettings != null ? smtpSettings : new SmtpSettings() );
		this.fMailHeaders = ( mailHeaders != null ? mailHeaders : new MailHeaders() );
		
		this.fContactInfo = String.Empty;
	}
	
	public Assembly Assembly {
		get {
			return this.fAssembly;
		}
		
		set {
			this.fAssembly = value;
		}
	}
	
	/// <summary>
	/// Returns a new array each time, so changing it does not touch the collected lines; it is
	/// empty until a report has been built.
	/// </summary>
	public string[] MessageLines {
		get {
			return (string[])this.messages.ToArray( typeof(string) );
		}
	}
	
	public bool ReportingEnabled {
		get {
			return this.fReportingEnabled;
		}
		
		set {
			this.fReportingEnabled = value;
		}
	}
	
	public SmtpSettings SmtpSettings {
		get {
			return this.fSmtpSettings;
		}
		
		set {
			this.fSmtpSettings = value;
		}
	}
	
	public MailHeaders MailHeaders {
		get {
			return this.fMailHeaders;
		}
		
		set {
			this.fMailHeaders = value;
		}
	}
	
	public IWin32Window Owner {
		get {
			return this.fOwner;
		}
		
		set {
			this.fOwner = value;
		}
	}
	
	public ResourceLocalizer Localizer {
		get {
			return this.fLocalizer;
		}
		
		set {
			this.fLocalizer = value;
		}
	}
	
	public string ContactInfo {
		get {
			return this.fContactInfo;
		}
		
		set {
			this.fContactInfo = value;
		}
	}
	
	public ResourceManager Resources {
		get {
			return this.fResources;
		}
		
		set {
			this.fResources = value;
		}
	}
	
	public string AppTitle {
		get {
			return this.fAppTitle;
		}
		
		set {
			this.fAppTitle = value;
		}
	}
	
	public Icon Icon {
		get {
			return this.fIcon;
		}
		
		set {
			this.fIcon = value;
		}
	}
	
	public TraceSwitch TraceSwitch {
		get {
			return this.fTraceSwitch;
		}
		
		set {
			this.fTraceSwitch = value;
		}
	}
	
	public void ReportException( Exception ex ) {
		try {
			// Tracing comes before the enabled check, so turning reporting off still leaves a
			// trace record.
			if( ex != null && this.fTraceSwitch != null && this.fTraceSwitch.Level >= TraceLevel.Error ) {
				Trace.WriteLine( ex.Message );
				Trace.WriteLine( ex.ToString() );
			}
			
			if( !this.fReportingEnabled ) {
				return;
			}
			
			// Clearing first keeps lines from an earlier report out of this one.
			this.ClearMessages();
			this.BuildReport( ex );
			this.ShowErrorDialog( ex );
		}
		catch( Exception ) {
		}
	}
	
	protected virtual void ClearMessages() {
		this.messages.Clear();
		this.lineBuilder.Remove( 0, this.lineBuilder.Length );
	}
	
	/// <summary>
	/// Sections are written in a fixed order: exception (only when e is non-null), environment,
	/// then modules. A null exception gives a report with only the last two.
	/// </summary>
	protected virtual void BuildReport( Exception e ) {
		if( e != null ) {
			this.AppendExceptionDetails( e );
		}
		
		this.AppendEnvironmentDetails();
		this.AppendModuleDetails();
	}
	
	protected virtual void ShowErrorDialog( Exception ex ) {
		if( !this.fReportingEnabled ) {
			return;
		}
		
		// The using block disposes the form once the modal dialog has closed.
		using( ErrorReportForm crashForm=new ErrorReportForm() ) {
			crashForm.GetReport().SmtpSettings = this.fSmtpSettings;
			crashForm.GetReport().MailHeaders = this.fMailHeaders;
			
			if( this.messages != null ) {
				crashForm.GetReport().BodyLines = (string[])this.messages.ToArray( typeof(string) );
			}
			else {
				crashForm.GetReport().BodyLines = new string[ 0 ];
			}
			
			crashForm.SetCaption( this.fAppTitle );
			
			crashForm.SetLocalizer( this.fLocalizer );
			
			crashForm.SetResourceManager( this.fResources );
			crashForm.SetCultureName( System.Globalization.CultureInfo.CurrentUICulture.Name );
			
			// A null exception opens the form in Submit mode instead of Error mode.
			crashForm.SetMode( ex != null ? ErrorReportForm.ReportMode.Error : ErrorReportForm.ReportMode.Submit );
			
			if( this.fIcon != null ) {
				crashForm.Icon = this.fIcon;
			}
			
			// Blocks until the user closes the dialog; a null Owner shows it without an owner
			// window.
			crashForm.ShowDialog( this.fOwner );
		}
	}
	
	protected void AppendExceptionDetails( Exception e ) {
		if( e == null ) {
			return;
		}
		
		this.AppendLine( "[Exception]" );
		this.AppendLine( "Message: {0}", e.Message );
		
		this.AppendLine( "StackTrace:" );
		// An exception that was never thrown has a null StackTrace, which the format writes as an
		// empty line.
		this.AppendLine( "{0}", e.StackTrace );
		
		// Walks the InnerException chain from outermost to innermost. For example, an exception
		// wrapping one inner exception yields an [Exception] block followed by one
		// [InnerException] block.
		while( e.InnerException != null ) {
			e = e.InnerException;

			this.AppendLine( "[InnerException]" );
			this.AppendLine( "Message: {0}", e.Message );
			
			this.AppendLine( "StackTrace" );
			this.AppendLine( "{0}", e.StackTrace );
		}
		
		// The blank line separates this section from the next.
		this.AppendLine( String.Empty );
	}
	
	protected void AppendEnvironmentDetails() {
		// A failure ends the section early but keeps the lines already added, and BuildReport goes
		// on to the module section.
		try {
			this.AppendLine( "[Environment]" );
			this.AppendLine( "Time: {0}",                DateTime.Now );
			this.AppendLine( "System: {0}",              Environment.OSVersion.VersionString );
			this.AppendLine( "Framework version: {0}",   Environment.Version );
			// Integer division: a working set of 52,428,800 bytes is shown as 51200 KB.
			this.AppendLine( "Working set: {0} KB",      Environment.WorkingSet / 1024 );
			
			this.AppendLine( String.Empty );
		}
		catch( Exception ) {
		}
	}
	
	protected void AppendModuleDetails() {
		// Without an explicit Assembly, this uses the assembly that contains ErrorReporter, which
		// need not be the application's entry assembly.
		Assembly entryAssembly = ( this.fAssembly != null ? this.fAssembly : Assembly.GetExecutingAssembly() );
		
		this.AppendLine( "[Application Modules]" );
		this.AppendLine( entryAssembly.FullName );
		
		// These are the references recorded in the assembly's metadata, not the assemblies loaded
		// into the process.
		AssemblyName[] referencedAssemblyNames = entryAssembly.GetReferencedAssemblies();
		
		foreach( AssemblyName assemblyName in referencedAssemblyNames ) {
			this.AppendLine( assemblyName.FullName );
		}
		
		this.AppendLine( String.Empty );
	}
	
	/// <summary>
	/// Returns one "file name | file version" string per file in directoryName that matches filter.
	/// Returns null when directoryName is null or the directory does not exist. A file without
	/// version info gives "name | ".
	/// </summary>
	protected string[] GetFileVersions( string directoryName, string filter ) {
		if( directoryName == null ) {
			return null;
		}
		
		DirectoryInfo assemblyDirectory=new DirectoryInfo( directoryName );
		
		if( !assemblyDirectory.Exists ) {
			return null;
		}
		
		ArrayList list = new ArrayList();
		
		foreach( FileInfo assemblyFile in assemblyDirectory.GetFiles( filter ) ) {
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo( assemblyFile.FullName );
			
			// Resets the shared builder, so any line being built there is lost.
			this.lineBuilder.Remove( 0, this.lineBuilder.Length );
			this.lineBuilder.Append( assemblyFile.Name );
			this.lineBuilder.Append( " | " );
			this.lineBuilder.Append( fileVersionInfo.FileVersion );
			
			list.Add( this.lineBuilder.ToString() );
		}
		
		return (string[])list.ToArray( typeof(string) );
	}
	
	/// <summary>
	/// Every report line passes through here: the builder is reset, filled with AppendFormat, and
	/// its text added to messages. format follows String.Format rules, so a literal brace in it
	/// must be doubled.
	/// </summary>
	protected void AppendLine( string format, params object[] args ) {
		this.lineBuilder.Remove( 0, this.lineBuilder.Length );
		this.lineBuilder.AppendFormat( format, args );

		this.messages.Add( this.lineBuilder.ToString() );
	}
}
