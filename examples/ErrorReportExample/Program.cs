using System;
using System.Windows.Forms;

// Reports a caught exception with ErrorReporter: its dialog opens, and Send mails the report
// to the SMTP server given on the command line. With "--send" the example presses Send itself.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: ErrorReportExample.exe <smtp host> <smtp port> [--send]");
            return;
        }
        ErrorReporter reporter = new ErrorReporter();
        reporter.SmtpSettings.Host = args[0];
        reporter.SmtpSettings.Port = int.Parse(args[1]);
        reporter.MailHeaders.From = "example@localhost";
        reporter.MailHeaders.To = "support@localhost";
        reporter.MailHeaders.Subject = "ErrorReportExample";
        reporter.AppTitle = "ErrorReportExample";
        if (args.Length > 2 && args[2] == "--send")
        {
            Application.Idle += PressSend;
        }
        try
        {
            int.Parse("not a number");
        }
        catch (FormatException ex)
        {
            reporter.ReportException(ex);
        }
    }

    static void PressSend(object sender, EventArgs e)
    {
        foreach (Form form in Application.OpenForms)
        {
            if (form is ErrorReportForm && form.Visible)
            {
                Application.Idle -= PressSend;
                ((Button)form.Controls.Find("buttonSend", true)[0]).PerformClick();
                return;
            }
        }
    }
}
