using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using VisualStudio.StandIn;

// Does Visual Studio's part for the add-in: loads BrilaZo.Assemblur.VS2005.dll over the Visual Studio stand-in with the
// solution given on the command line, connects it, and runs its command from the Tools menu, which opens the Assemblur window.
static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: AddinHost <solution.sln>");
            return 2;
        }
        Dte dte = new Dte(args[0]);
        Assembly addInAssembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrilaZo.Assemblur.VS2005.dll"));
        AddInEntry addIn = new AddInEntry("BrilaZo.Assemblur.Connect");
        IDTExtensibility2 connect = (IDTExtensibility2) addInAssembly.CreateInstance(addIn.ProgID);
        addIn.Object = connect;
        Array custom = new object[0];
        connect.OnConnection(dte, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
        connect.OnStartupComplete(ref custom);

        CommandBarPopup tools = (CommandBarPopup) ((CommandBars) dte.CommandBars)["MenuBar"].Controls["Tools"];
        tools.CommandBar.Controls["Assemblur"].Execute();
        if (Application.OpenForms.Count > 0)
        {
            Application.Run(Application.OpenForms[0]);
        }

        connect.OnBeginShutdown(ref custom);
        connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        return 0;
    }
}
