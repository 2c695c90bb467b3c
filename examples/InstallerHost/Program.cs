using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using BrilaZo.Assemblur;

// Does Windows Installer's part for the installer's custom actions: hands CustomInstallActions the
// assemblypath (and allusers) parameters and calls its actions. Puts the devenv stand-in on the PATH.
static class Program
{
    static int Main(string[] args)
    {
        string action = args.Length > 0 ? args[0] : String.Empty;
        if (action != "install" && action != "uninstall" && action != "rollback")
        {
            Console.WriteLine("usage: InstallerHost.exe install|uninstall|rollback [allusers]");
            return 1;
        }
        string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs");
        Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

        // Mono's InstallContext(string, string[]) lowercases the values it parses, so they are set directly.
        CustomInstallActions actions = new CustomInstallActions();
        actions.Context = new InstallContext();
        actions.Context.Parameters["assemblypath"] = typeof(CustomInstallActions).Assembly.Location;
        if (Array.IndexOf(args, "allusers") > 0)
        {
            actions.Context.Parameters["allusers"] = "1";
        }

        IDictionary state = new Hashtable();
        if (action == "uninstall")
        {
            actions.Uninstall(null);
        }
        else
        {
            actions.Install(state);
            if (action == "install")
            {
                actions.Commit(state);
            }
            else
            {
                actions.Rollback(state);
            }
        }
        Console.WriteLine(action + " done");
        return 0;
    }
}
