using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class MailTests
{
    static MailSender NewSender(string host, int port)
    {
        var sender = new MailSender();
        sender.SmtpSettings.Host = host;
        sender.SmtpSettings.Port = port;
        sender.MailHeaders.From = "app@localhost";
        sender.MailHeaders.To = "support@localhost";
        sender.MailHeaders.Subject = "Report";
        return sender;
    }

    [Fact]
    public void SendDeliversBodyToServer()
    {
        using (var server = new SmtpListener())
        {
            MailSender sender = NewSender("127.0.0.1", server.Port);
            sender.MailHeaders.Cc = "team@localhost";
            sender.MailHeaders.Bcc = "archive@localhost";
            sender.BodyLines = new[] { "first line" };
            sender.AddBodyLines("[User Comments]", new[] { "it broke" });
            string log = Path.GetTempFileName();
            sender.AddAttachments(new[] { log }, false);
            Assert.True(sender.Send(), sender.LastError);
            File.Open(log, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose(); // the attachment is closed
            string mail = server.Received();
            Assert.Contains("RCPT TO:<support@localhost>", mail);
            Assert.Contains("RCPT TO:<team@localhost>", mail);
            Assert.Contains("RCPT TO:<archive@localhost>", mail);
            Assert.Contains("Subject: Report", mail);
            Assert.Contains("first line\n[User Comments]\nit broke", mail.Replace("\r", ""));
        }
    }

    [Fact]
    public void SendWithoutHostFailsWithLastError()
    {
        MailSender sender = NewSender("", 25);
        Assert.False(sender.Send());
        Assert.NotEmpty(sender.LastError);
    }

    // Runs the dialog that ReportException opens, lets inspect look at it, then presses one of its buttons.
    static void WithDialog(ErrorReporter reporter, Exception ex, Action<ErrorReportForm> inspect, string button)
    {
        EventHandler idle = null;
        idle = (s, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is ErrorReportForm dialog && dialog.Visible)
                {
                    Application.Idle -= idle;
                    inspect(dialog);
                    ((Button)dialog.Controls.Find(button, true)[0]).PerformClick();
                    return;
                }
            }
        };
        Application.Idle += idle;
        try { reporter.ReportException(ex); }
        finally { Application.Idle -= idle; }
    }

    static string TextOf(Form form, string name) => form.Controls.Find(name, true)[0].Text;

    [Fact]
    public void ReportExceptionMailsReportFromDialog()
    {
        using (var server = new SmtpListener())
        {
            var reporter = new ErrorReporter();
            reporter.SmtpSettings.Host = "127.0.0.1";
            reporter.SmtpSettings.Port = server.Port;
            reporter.MailHeaders.From = "app@localhost";
            reporter.MailHeaders.To = "support@localhost";
            reporter.Resources = new MapResources(new System.Collections.Hashtable { { "ErrorReportForm.panelBottom.buttonSend.Text", "&Abschicken" } });
            reporter.AppTitle = "Assemblur";
            string caption = null, send = null;
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try { throw new InvalidOperationException("disk on fire"); }
            catch (InvalidOperationException ex)
            {
                WithDialog(reporter, ex, dialog => { caption = dialog.GetCaption(); send = TextOf(dialog, "buttonSend"); }, "buttonSend");
            }
            finally { Thread.CurrentThread.CurrentUICulture = culture; }
            Assert.Equal("Assemblur", caption);
            Assert.Equal("&Abschicken", send);
            string mail = server.Received();
            Assert.Contains("[Exception]", mail);
            Assert.Contains("Message: disk on fire", mail);
            Assert.Contains("[Environment]", mail);
        }
    }

    [Fact]
    public void SubmitModeSendsAttachmentsKeptByPlusAndMinus()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string kept = Path.Combine(dir, "kept.txt"), dropped = Path.Combine(dir, "dropped.txt");
        File.WriteAllText(kept, "kept");
        File.WriteAllText(dropped, "dropped");
        string pick = null;
        EventHandler chooser = (s, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (pick != null && !(form is ErrorReportForm) && form.Visible)
                {
                    form.Controls.OfType<ComboBox>().First(c => c.Text.Length == 0).Text = pick;
                    pick = null;
                    form.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    return;
                }
            }
        };
        using (var server = new SmtpListener())
        {
            var reporter = new ErrorReporter { Localizer = new ResourceLocalizer(null) };
            reporter.SmtpSettings.Host = "127.0.0.1";
            reporter.SmtpSettings.Port = server.Port;
            reporter.MailHeaders.From = "app@localhost";
            reporter.MailHeaders.To = "support@localhost";
            string title = null;
            Application.Idle += chooser;
            try
            {
                WithDialog(reporter, null, dialog =>
                {
                    title = TextOf(dialog, "labelTitle");
                    var plus = (Button)dialog.Controls.Find("buttonAddAttachment", true)[0];
                    pick = kept;
                    plus.PerformClick();
                    pick = dropped;
                    plus.PerformClick();
                    var list = (ListView)dialog.Controls.Find("listViewAttachments", true)[0];
                    list.Items.Cast<ListViewItem>().First(i => i.Text == "dropped.txt").Selected = true;
                    ((Button)dialog.Controls.Find("buttonRemoveAttachment", true)[0]).PerformClick();
                }, "buttonSend");
            }
            finally { Application.Idle -= chooser; }
            Assert.Equal("ErrorReportForm.Title.Submit", title);
            string mail = server.Received();
            Assert.DoesNotContain("[Exception]", mail);
            Assert.Contains("name=kept.txt", mail);
            Assert.DoesNotContain("dropped.txt", mail);
        }
        Directory.Delete(dir, true);
    }
}
