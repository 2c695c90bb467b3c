/*
 * Sends one plain-text email built from MailHeaders, SmtpSettings, a body kept as an array of
 * lines, and a list of attachment file paths. Callers set the headers and settings, add body lines
 * and attachments, then call Send. Send returns success as a bool and, on failure, leaves the
 * exception's message in LastError. Body lines are joined with the platform newline only at send
 * time, so AddBodyLines can be called any number of times beforehand.
 */
using System.Collections;

public class MailSender {
	SmtpSettings fSmtpSettings;
	MailHeaders fMailHeaders;
	string[] fBodyLines;
	ArrayList attachements;
	/// <summary>
	/// Null until the first Send; afterwards empty after a success, or the failing exception's
	/// message.
	/// </summary>
	string fLastError;
	
	public MailSender() {
		this.fSmtpSettings = new SmtpSettings();
		this.fMailHeaders = new MailHeaders();
		this.fBodyLines = new string[ 0 ];
		this.attachements = new ArrayList();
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
	
	public string[] BodyLines {
		get {
			return this.fBodyLines;
		}
		set {
			this.fBodyLines = value;
		}
	}
	
	public string LastError {
		get{
			return this.fLastError;
		}
		set {
			this.fLastError = value;
		}
	}
	
	/// <summary>
	/// clearAll drops earlier paths first. elements must not be null, because ArrayList.AddRange
	/// throws on a null collection. Paths are not checked here; Send filters them.
	/// </summary>
	public void AddAttachments(string[] elements, bool clearAll) {
		if ( clearAll ) {
			this.attachements.Clear();
		}
		
		this.attachements.AddRange( elements );
	}
	
	public bool Send() {
		fLastError = string.Empty;
		System.Net.Mail.MailMessage mailMessage = null;
		System.Net.Mail.SmtpClient smtpClient = null;
		
		try	{
			mailMessage = new System.Net.Mail.MailMessage();
			// An empty or malformed From address throws here; the catch below turns that into a
			// false return.
			mailMessage.From = new System.Net.Mail.MailAddress( this.fMailHeaders.From );
			mailMessage.To.Add( this.fMailHeaders.To );
			
			// Adding an empty string to these address collections throws, so an empty CC or Bcc is
			// skipped.
			if ( this.fMailHeaders.Cc != null && this.fMailHeaders.Cc.Length > 0 ) {
				mailMessage.CC.Add( this.fMailHeaders.Cc );
			}
			
			if ( this.fMailHeaders.Bcc != null && this.fMailHeaders.Bcc.Length > 0 ) {
				mailMessage.Bcc.Add( this.fMailHeaders.Bcc );
			}
			
			mailMessage.Subject = this.fMailHeaders.Subject;
			mailMessage.Body = string.Join( System.Environment.NewLine, this.fBodyLines );

			smtpClient = new System.Net.Mail.SmtpClient( this.fSmtpSettings.Host );
			smtpClient.Port = this.fSmtpSettings.Port;
			
			// Credentials are attached only when both user name and password are non-empty;
			// otherwise none are set on the client.
			if ( this.fSmtpSettings.UserName != null && this.fSmtpSettings.UserName.Length > 0 && this.fSmtpSettings.Password != null && this.fSmtpSettings.Password.Length > 0 ) {
				smtpClient.Credentials = new System.Net.NetworkCredential( this.fSmtpSettings.UserName, this.fSmtpSettings.Password );
			}
			
			if ( this.attachements != null && this.attachements.Count > 0 ) {
				System.Collections.Hashtable hTable = new System.Collections.Hashtable( this.attachements.Count );
				
				// Missing files are skipped, and a repeated path is attached once. For example,
				// [a.log, a.log, gone.txt] with gone.txt absent attaches a single file. Paths that
				// differ only in case count as different keys.
				foreach( string filename in this.attachements ) {
					if ( System.IO.File.Exists( filename ) == true && !hTable.ContainsKey( filename ) ) {
						hTable[ filename ] = filename;

						mailMessage.Attachments.Add( new System.Net.Mail.Attachment( filename ) );
					}
				}
			}
			
			smtpClient.Send( mailMessage );
			
			return true;
		}
		catch(System.Exception e){
			// Any failure, from a bad address to an SMTP error, becomes a false return with its
			// message kept.
			this.fLastError = e.Message;
			
			return false;
		}
		finally {
			// Runs after both success and failure, releasing the attachments, the message and the
			// client.
			if ( mailMessage != null ) {
				mailMessage.Attachments.Dispose();
				mailMessage.Dispose();
			}
			
			if ( smtpClient != null ) {
				smtpClient.Dispose();
			}
		}
	}
	
	/// <summary>
	/// Appends the optional header, then the lines, after the existing body. For example, body [x]
	/// with header "[Log]" and lines [a, b] becomes [x, [Log], a, b]. A null lines array leaves the
	/// body unchanged, even when a header is given.
	/// </summary>
	public void AddBodyLines(string header, string[] lines) {
		if ( lines == null ) {
			return;
		}
		
		ArrayList list = new ArrayList();
		
		if ( this.fBodyLines != null ) {
			list.AddRange( this.fBodyLines );
		}
		
		if ( header != null ) {
			list.Add( header );
		}
		
		list.AddRange( lines );
		
		this.fBodyLines = (string[])list.ToArray( typeof(string) );
	}
}
