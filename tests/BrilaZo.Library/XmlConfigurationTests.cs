using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class XmlConfigurationTests
{
    [Fact]
    public void SaveAsThenLoadFromRestoresTree()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "settings.xml");
        var saved = new XmlConfiguration(path, "Settings");
        saved.SetValue("/Enabled", true);
        saved.SetValue("Window/Width", 640);
        saved.SetValue("Window/Title", "Main");
        Assert.True(saved.SaveAs(path));

        var loaded = new XmlConfiguration(null, "Settings");
        Assert.True(loaded.LoadFrom(path));
        Assert.Equal(true, loaded.GetValue("/Enabled"));
        Assert.Equal(640, loaded.GetValue("Window/Width"));
        Assert.Equal("Main", loaded.GetValue("Window/Title"));
        Assert.Equal(new object[] { "Title", "Width" }, loaded.Values["Window"].Cast<object>().OrderBy(k => k));
        Assert.Contains(loaded.FindNode("Window"), loaded.Children["/"].Cast<object>());
        Directory.Delete(Path.GetDirectoryName(path), true);
    }

    [Fact]
    public void BareFileNameAndEmptyNodeKeepFollowingValues()
    {
        string old = Directory.GetCurrentDirectory();
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        Directory.SetCurrentDirectory(dir);
        try
        {
            var saved = new XmlConfiguration("settings.xml", "Settings");
            saved.SetValue("Empty/Inner/Gone", 1);
            saved.SetValue("Empty/Inner/Gone", null);
            saved.SetValue("Window/Width", 640);
            saved.SetValue("Enabled", true);
            Assert.True(saved.Save());
            Assert.Contains("<Node name=\"Empty\" />", File.ReadAllText("settings.xml"));

            var loaded = new XmlConfiguration("settings.xml", "Settings");
            Assert.True(loaded.Load());
            Assert.Equal(640, loaded.GetValue("Window/Width"));
            Assert.Equal(true, loaded.GetValue("Enabled"));
        }
        finally
        {
            Directory.SetCurrentDirectory(old);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void LoadWithoutConfigurationOrNodeElementFails()
    {
        string other = Path.GetTempFileName(), empty = Path.GetTempFileName();
        File.WriteAllText(other, "<Other />");
        Assert.True(new XmlConfiguration(null, "Settings").SaveAs(empty)); // nothing set: no Node element
        Task<bool> load = Task.Run(() => new XmlConfiguration(null, "Settings").LoadFrom(other) || new XmlConfiguration(null, "Settings").LoadFrom(empty));
        Assert.True(load.Wait(10000), "load hangs");
        Assert.False(load.Result);
    }

    [Fact]
    public void LoadFromMissingFileFails()
    {
        Assert.False(new XmlConfiguration(null, "Settings").LoadFrom(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))));
    }
}
