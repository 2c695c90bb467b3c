using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using BrilaZo.Assemblur;
using Xunit;

public class CustomInstallActionsTests
{
    [Fact]
    public void CommitWritesManifestAndUninstallRemovesIt()
    {
        // Mono's per-user application-data folder is $XDG_CONFIG_HOME.
        string appData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
        try
        {
            var actions = new CustomInstallActions { Context = new InstallContext() };
            actions.Context.Parameters["assemblypath"] = "/opt/Assemblur/BrilaZo.Assemblur.Installer.dll";
            IDictionary state = new Hashtable();
            actions.Install(state);
            actions.Commit(state);

            string manifest = Path.Combine(appData, @"Microsoft\MSEnvShared\Addins", "AssemblurVS2005.AddIn");
            string text = File.ReadAllText(manifest);
            Assert.Contains("<Assembly>/opt/Assemblur/BrilaZo.Assemblur.VS2005.dll</Assembly>", text);
            Assert.Contains("<FullClassName>BrilaZo.Assemblur.Connect</FullClassName>", text);

            actions.Uninstall(state);
            Assert.False(File.Exists(manifest));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            Directory.Delete(appData, true);
        }
    }
}
