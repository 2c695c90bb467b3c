/*
 * Shows a dialog that switches one stored "/Enabled" setting on and off and displays its current
 * state. The constructor hooks the toggle button to OnToggleClick. On load, the title shows the
 * solution name and active build configuration, and the secondary button is hidden. Each click
 * reads the setting, writes its inverse to the host's settings store, then calls UpdateStatus to
 * refresh the label, button text and image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BrilaZo.Assemblur.VS2005
{
    public partial class ToggleForm : FeatureForm
    {
        /// <summary>
        /// Automation object from the constructor; OnLoad reads the open solution's file name and
        /// build configuration through it.
        /// </summary>
        EnvDTE80.DTE2 dte;

        /// <summary>
        /// Releases the unmanaged resources used by the form and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected	override	void	Dispose(bool	disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private	void	InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        public ToggleForm(EnvDTE80.DTE2	application,	IPackageHost	host):base(host)
        {
            dte = application;
            InitializeComponent();
            // Each click flips the stored setting, so two clicks restore the starting state.
            this.toggleButton.Click	+=	new EventHandler(OnToggleClick);
        }
        public EnvDTE.Solution Solution()
        {		return dte.Solution;	}

        protected	override	void	OnLoad(EventArgs	e)
        {
            base.OnLoad(e);
            if (dte            !=	null	&&	dte.Solution	!=	null	&&
                dte.Solution.FileName	!=	null)
            {
                // Falls back to an empty name when there is no build object or active
                // configuration, leaving the title ending in "- ". For example, "C:\Work\App.sln"
                // with configuration "Debug" gives "Assemblur - App - Debug".
                string	configuration	=
                   dte.Solution.SolutionBuild															!=	null	&&
                   dte.Solution.SolutionBuild.ActiveConfiguration	!=	null	?
                   dte.Solution.SolutionBuild.ActiveConfiguration.Name	:
                   string.Empty;
                base.Text	=	string.Format("{0} - {1} - {2}",	"Assemblur",
                    Path.GetFileNameWithoutExtension(dte.Solution.FileName),	configuration);
            }
            // Runs whether or not a solution is open.
            this.secondaryButton.Visible	=	secondaryButton.Enabled	=	false;
            statusLabel.Visible	=	toggleButton.Visible	=	true;
        }
        protected	override	void	CreateFeatures()
        {
            this.features	=	new	IFeature[]	{
                new	ToggleFeature(this),
                new	GeneralFeature(this),
                new	PreviewFeature(this),
                new	CacheFeature(this),
                new	ReportFeature(this),
                new	LoggingFeature(this)
            };
        }

        /// <summary>
        /// No settings store or no stored value both count as disabled, so a new setup starts
        /// disabled.
        /// </summary>
        bool	IsEnabled()
        {
            if (packageHost.GetSettings()	==	null)
                    return	false;

            object	value	=
                ((SettingsStore)
                    packageHost.GetSettings()).GetValue("/Enabled");

            return	value	!=	null	&&	(bool)value;
        }
        /// <summary>
        /// With no stored value, the first click writes true.
        /// </summary>
        void	OnToggleClick(object	sender,	EventArgs	e)
        {
            ((SettingsStore)
                packageHost.GetSettings()).SetValue("/Enabled",	!IsEnabled());
            UpdateStatus();
        }
        protected	override	void	UpdateStatus()
        {
            bool	enabled	=	this.IsEnabled();
            // The label, button text and image are all picked from the same flag.
            statusLabel.Text	=	ResourceText.GetString(
                enabled	?	"Assemblur.Status.Enabled"	:
                "Assemblur.Status.Disabled");
            toggleButton.Text	=	ResourceText.GetString(
                enabled	?	"Assemblur.Disable"	:	"Assemblur.Enable");
            toggleButton.Image	=	ImageCatalog.Images[
                GetImageIndex(
                    enabled	?
                    BrilaZo.Resources.Images.Id.Green_X :
                    BrilaZo.Resources.Images.Id.Disable)];
        }
    }
}
