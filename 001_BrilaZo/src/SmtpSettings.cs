/// <summary>
/// Holds the SMTP host, port, login and timeout, defaulting to an empty host, port 25, empty
/// credentials and a timeout of 30. MailSender.Send uses Host and Port, and sends credentials only
/// when both UserName and Password are non-empty.
/// </summary>
public class SmtpSettings {
	string fServer;
	int fPort;
	string fLogin;
	string fPassword;
	int fTimeOut;

	public SmtpSettings() {
		fServer		= string.Empty;
		fPort		= 25;
		fLogin		= string.Empty;
		fPassword		= string.Empty;
		fTimeOut		= 30;
	}
    
	public string Host {
		get {
			return fServer;
		}
		set {
			fServer = value;
		}
	}

	public int Port {
		get {
			return fPort;
		}
		set {
			fPort = value;
		}
	}

	public string UserName {
		get {
			return fLogin;
		}
		set {
			fLogin = value;
		}
	}

	public string Password {
		get {
			return fPassword;
		}
		set {
			fPassword = value;
		}
	}

	public int Timeout {
		get {
			return fTimeOut;
		}
		set {
			fTimeOut = value;
		}
	}
}
