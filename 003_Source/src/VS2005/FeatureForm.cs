using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrilaZo.Assemblur.VS2005
{
    /// <summary>
    /// Gives the add-in's windows their settings.
    /// </summary>
    public interface IPackageHost
    {
        object GetSettings();
    }

    /// <summary>
    /// Base of the add-in's windows: a status line over a toggle button and a secondary button, and the features the window offers.
    /// </summary>
    public abstract class FeatureForm : Form
    {
        protected IContainer components;
        protected Label statusLabel = new Label();
        protected Button toggleButton = new Button();
        protected Button secondaryButton = new Button();
        protected IPackageHost packageHost;
        protected IFeature[] features;

        protected FeatureForm(IPackageHost host)
        {
            packageHost = host;
            statusLabel.Name = "statusLabel";
            statusLabel.SetBounds(12, 12, 260, 23);
            toggleButton.Name = "toggleButton";
            toggleButton.SetBounds(12, 44, 125, 27);
            toggleButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            secondaryButton.Name = "secondaryButton";
            secondaryButton.SetBounds(147, 44, 125, 27);
            Controls.AddRange(new Control[] { statusLabel, toggleButton, secondaryButton });
            ClientSize = new Size(284, 83);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            CreateFeatures();
        }

        protected abstract void CreateFeatures();

        protected abstract void UpdateStatus();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateStatus();
        }

        protected int GetImageIndex(BrilaZo.Resources.Images.Id id)
        {
            return (int) id;
        }
    }
}
