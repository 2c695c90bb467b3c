/// <summary>
/// Holds the sender, recipient, copy and subject strings for one email, all starting empty rather
/// than null. MailSender.Send reads them and passes CC and Bcc on only when they are non-empty.
/// </summary>
public class MailHeaders {
	string fFrom;              
	string fTo;                
	string fCC;                
	string fBcc;               
	string fSubject;
	
	public MailHeaders() {
		fFrom	= string.Empty;
		fTo		= string.Empty;
		fCC		= string.Empty;
		fBcc	= string.Empty;
		fSubject	= string.Empty;
	}
	
	public string From {
		get {
			return fFrom;
		}
		set {
			fFrom = value;
		}
	}

	public string To {
		get {
			return fTo;
		}
		set {
			fTo = value;
		}
	}

	public string Cc {
		get {
			return fCC;
		}
		set {
			fCC = value;
		}
	}

	public string Bcc {
		get {
			return fBcc;
		}
		set {
			fBcc = value;
		}
	}

	public string Subject {
		get {
			return fSubject;
		}
		set {
			fSubject = value;
		}
	}
}
