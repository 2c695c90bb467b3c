using System.Collections;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class ResourceTests
{
    [Fact]
    public void ApplierAppliesAndWritesControlStrings()
    {
        using (var form = new Form { Name = "Main", Text = "Main window" })
        {
            var panel = new Panel { Name = "panel" };
            var button = new Button { Name = "ok", Text = "OK" };
            panel.Controls.Add(button);
            form.Controls.Add(panel);
            var resources = new MapResources(new Hashtable { { "Main.panel.ok.Text", "&Bestätigen <" } });

            var applier = new ControlResourceApplier(form, resources, CultureInfo.InvariantCulture);
            applier.ApplyResources();
            Assert.Equal("&Bestätigen <", button.Text);
            Assert.Equal("Main window", form.Text);

            var stream = new MemoryStream();
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false))) applier.WriteResources(writer);
            string written = Encoding.UTF8.GetString(stream.ToArray());
            var table = new Hashtable();
            // the data elements pasted into a .resx
            var resx = new StringWriter();
            using (var header = new ResXResourceWriter(resx)) header.AddResource("Header", "");
            using (var reader = new ResXResourceReader(new StringReader(resx.ToString().Replace("</root>", written + "</root>"))))
                foreach (DictionaryEntry entry in reader) table[entry.Key] = entry.Value;
            Assert.Equal("Main window", table["Main.Text"]);
            Assert.Equal("&Bestätigen <", table["Main.panel.ok.Text"]);
        }
    }

    [Fact]
    public void TranslatedResxIsReadBackThroughLocalizer()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string plain = Path.Combine(dir, "Strings.resx"), secret = Path.Combine(dir, "Strings.enc.resx");
        using (var writer = new ResXResourceWriter(plain)) writer.AddResource("Greeting", @"Hello\tthere");
        using (var cipher = new RijndaelStringCipher("password", "salt-value", "0123456789abcdef"))
        {
            new ResxTranslator(cipher).TranslateResxFile(plain, secret);
            var table = new Hashtable();
            using (var reader = new ResXResourceReader(secret))
                foreach (DictionaryEntry entry in reader) table[entry.Key] = entry.Value;
            Assert.NotEqual(@"Hello\tthere", table["Greeting"]);

            var localizer = new ResourceLocalizer(new MapResources(table), CultureInfo.InvariantCulture, cipher);
            Assert.Equal("Hello\tthere", localizer.GetString("Greeting"));
            Assert.Equal("Missing.Key", localizer.GetString("Missing.Key"));
        }
        Directory.Delete(dir, true);
    }
}
