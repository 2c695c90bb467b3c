using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace BrilaZo.Assemblur
{
	[RunInstaller(true)]
	public class CustomInstallActions : Installer
	{
		private Container components = null;

		public CustomInstallActions()
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void Install(IDictionary savedState)
		{
			base.Install (savedState);
		}

		public override void Commit(IDictionary savedState)
		{
			base.Commit (savedState);
			CreateAddinManifestFile();
		}

		public override void Rollback(IDictionary savedState)
		{
			base.Rollback(savedState);
			RemoveAddinManifestFile();
			RemoveVisualStudioCommands();
		}

		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall (savedState);
			RemoveAddinManifestFile();
			RemoveVisualStudioCommands();
		}

		private string GetInstallationFolder()
		{
			// Get the path of the installation folder from the installer context.
			// Trim the file name from the end of the path (installer assembly filename).
			string path = Context.Parameters["assemblypath"];
			return Path.GetDirectoryName(path);
		}

		private string GetVisualStudioAddinsRoot()
		{
			string allUsers = Context.Parameters["allusers"];
			bool isAllUsersInstallation = allUsers != null && allUsers == "1";

			// Get either the "Common AppData" folder (for all-user installations) or the "AppData" folder (per-user installation)
			string appDataFolder = Environment.GetFolderPath(isAllUsersInstallation ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData);
    
			// Construct the Addins root path - the shared configuration folder
			return Path.Combine(appDataFolder, @"Microsoft\MSEnvShared\Addins");
		}

		private string GetAddinManifestFilename()
		{
			// Get the path to the manifest file
			return Path.Combine(this.GetVisualStudioAddinsRoot(), @"AssemblurVS2005.AddIn");
		}

		private void CreateAddinManifestFile()
		{
			// Get the path to the Addins folder
			string addinRoot = GetVisualStudioAddinsRoot();

			try
			{
				// Ensure that the Addins root folder exists
				if (!Directory.Exists(addinRoot)) 
				{
					Directory.CreateDirectory(addinRoot);
				}
			}
			catch (Exception)
			{}
            
			// Overwrite the file in case it already exists...
			string manifestPath = GetAddinManifestFilename();
			using (StreamWriter file = new StreamWriter(manifestPath, false, System.Text.Encoding.Unicode))
			{
				file.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-16"" standalone=""no""?>");
				file.WriteLine(@"<Extensibility xmlns=""http://schemas.microsoft.com/AutomationExtensibility"">");
				file.WriteLine("\t<HostApplication>");
				file.WriteLine("\t\t<Name>Microsoft Visual Studio</Name>");
				file.WriteLine("\t\t<Version>8.0</Version>");
				file.WriteLine("\t</HostApplication>");
				file.WriteLine("\t<Addin>");
				file.WriteLine("\t\t<FriendlyName>Assemblur</FriendlyName>");
				file.WriteLine("\t\t<Description>Assemblur Obfuscator Add-in for Visual Studio 2005</Description>");
				
				
				file.Write("\t\t<Assembly>");
				string installFolder = GetInstallationFolder();
				string path = Path.Combine(installFolder, @"BrilaZo.Assemblur.VS2005.dll");
				file.Write(path);
				file.WriteLine(@"</Assembly>");

				file.WriteLine("\t\t<FullClassName>BrilaZo.Assemblur.Connect</FullClassName>");
				file.WriteLine("\t\t<LoadBehavior>1</LoadBehavior>");
				file.WriteLine("\t\t<CommandPreload>1</CommandPreload>");
				file.WriteLine("\t\t<CommandLineSafe>1</CommandLineSafe>");
				file.WriteLine("\t</Addin>");
				file.Write(@"</Extensibility>");
			}
		}

		private void RemoveAddinManifestFile()
		{
			// Delete the Visual Studio AddIn Manifest file, if it exists
			string manifestPath = GetAddinManifestFilename();
			if (File.Exists(manifestPath))
			{
				File.Delete(manifestPath);
			}
		}

		private void RemoveVisualStudioCommands()
		{
			// Launch a process that removes references to the add-in from Visual Studio
			try
			{
				ProcessStartInfo psi = new ProcessStartInfo("devenv", @"/resetaddin BrilaZo.Assemblur.Connect /command File.Exit");
				psi.WindowStyle = ProcessWindowStyle.Hidden;
				Process.Start(psi);
			}
			catch
			{
				Trace.WriteLine("Failed to remove Visual Studio commands");
			}
		}

		private void DumpContext()
		{
			StringBuilder builder = new StringBuilder();
			foreach (DictionaryEntry entry in Context.Parameters)
				builder.Append(entry.Key.ToString() + " = " + entry.Value.ToString() + "\n");
		}


	}
}
