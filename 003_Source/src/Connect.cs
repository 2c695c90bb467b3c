using System;
using System.Globalization;
using System.IO;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using BrilaZo.Assemblur.VS2005;

namespace BrilaZo.Assemblur
{
    /// <summary>
    /// The add-in that Visual Studio loads: adds the Assemblur command to the Tools menu and opens the Assemblur window.
    /// </summary>
    public class Connect : IDTExtensibility2, IDTCommandTarget, IPackageHost
    {
        const string CommandName = "Assemblur";

        DTE2 applicationObject;
        AddIn addInInstance;
        string commandFullName;
        SettingsStore settings;

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            applicationObject = (DTE2) application;
            addInInstance = (AddIn) addInInst;
            commandFullName = addInInstance.ProgID + "." + CommandName;
            settings = new SettingsStore(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BrilaZo", "Assemblur", "Settings.xml"));

            CultureInfo culture = new CultureInfo(applicationObject.LocaleID);
            string language = culture.TwoLetterISOLanguageName == "zh" ? culture.Parent.Name : culture.TwoLetterISOLanguageName;
            string toolsMenuName = CommandBar.ResourceManager.GetString(language + "Tools");

            CommandBarItemInfo info = new CommandBarItemInfo();
            info.Caption = CommandName;
            info.Description = "Opens the Assemblur window";
            info.Position = 1;
            Microsoft.VisualStudio.CommandBars.CommandBar menuBar = ((CommandBars) applicationObject.CommandBars)["MenuBar"];
            info.ParentBar = ((CommandBarPopup) menuBar.Controls[toolsMenuName]).CommandBar;
            try
            {
                object[] contextGuids = new object[0];
                info.CommandItem = ((Commands2) applicationObject.Commands).AddNamedCommand2(addInInstance, CommandName, info.Caption, info.Description,
                    true, 59, ref contextGuids, (int) (vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled),
                    (int) vsCommandStyle.vsCommandStylePictAndText, vsCommandControlType.vsCommandControlTypeButton);
                info.Control = (CommandBarControl) info.CommandItem.AddControl(info.ParentBar, info.Position);
            }
            catch (ArgumentException)
            {
                // the command is already there from an earlier session
            }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone && commandName == commandFullName)
            {
                status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
            }
        }

        public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            handled = false;
            if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault && commandName == commandFullName)
            {
                new ToggleForm(applicationObject, this).Show();
                handled = true;
            }
        }

        public object GetSettings()
        {
            return settings;
        }
    }
}
