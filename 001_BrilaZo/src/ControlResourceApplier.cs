/*
 * Localizes a Windows Forms control tree from a ResourceManager, and can also write the tree's
 * current strings out as ResX data entries. ApplyResources and WriteResources both walk the tree
 * depth-first, starting at the parent control given to the constructor. For each control,
 * BuildName builds a dotted key prefix, and the walk then reads or writes every localizable string
 * property, plus each column header when the control is a ListView. Both directions use the same
 * keys, so a file written by ExportResourcesToFile names the keys that ApplyResources looks up.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Resources;
using System.Text;
using System.Reflection;
using System.Diagnostics;

/// <summary>
/// Class for localizing a form, which is not dependent on System.Windows.Forms.Form.
/// </summary>
public class ControlResourceApplier
{
    /// <summary>
    /// Root of every walk, and the ancestor at which BuildName stops climbing.
    /// </summary>
    private Control parent;
    private ResourceManager resources;
    private CultureInfo culture = null;

    public ControlResourceApplier(Control parent, ResourceManager resources)
         : this(parent, resources, CultureInfo.CurrentUICulture) { }

    public ControlResourceApplier(Control parent, ResourceManager resources, CultureInfo culture)
    {
        this.parent = parent;
        this.resources = resources;
        // A null culture falls back to CurrentUICulture here.
        this.culture = (culture != null) ? culture : CultureInfo.CurrentUICulture;
    }

    public CultureInfo GetCulture()
    {
        return culture;
    }

    public void SetCulture(CultureInfo value)
    {
        // Unlike the constructor, SetCulture(null) falls back to InvariantCulture.
        culture = (value != null) ? value : CultureInfo.InvariantCulture;
    }

    /// <summary>
    /// Any exception during the walk is swallowed, so controls visited after the failing one keep
    /// their current text.
    /// </summary>
    public void ApplyResources()
    {
        try
        {
            ApplyResourcesInternal(parent);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Prepends the name of each ancestor up to parent, then appends the control's own name. For
    /// button inside panel inside form (the parent), this yields "form.panel.button.". Called with
    /// parent itself, the loop does not run and the result is "form.".
    /// </summary>
    private void BuildName(Control c, ref StringBuilder objNameBuilder)
    {
        for (Control t = c; (t != null) && !Object.ReferenceEquals(t, parent); t = t.Parent)
        {
            objNameBuilder.Insert(0, t.Parent.Name + ".");
        }
        objNameBuilder.Append(c.Name + ".");
    }

    private void ApplyResourcesInternal(Control control)
    {
        if (control == null || resources == null) return;

        StringBuilder objNameBuilder = new StringBuilder();
        BuildName(control, ref objNameBuilder);

        // Apply resources to the component's control properties.  Only look for properties
        // that are localizeable
        PropertyDescriptorCollection propCollection =
            TypeDescriptor.GetProperties(control, new Attribute[] { LocalizableAttribute.Yes });
        foreach (PropertyDescriptor prop in propCollection)
        {
            // Only string-typed localizable properties are touched, so properties such as sizes or
            // fonts are not read from resources.
            if (prop.PropertyType == typeof(string))
            {
                string resourceKey = objNameBuilder.ToString() + prop.Name;
                string s = resources.GetString(resourceKey, culture);
                // A missing or empty translation leaves the design-time value in place. It is
                // traced only when the trace switch is at verbose level.
                if (s != null && s.Length > 0)
                {
                    prop.SetValue(control, s);
                }
                else if (TraceController.GetTraceSwitch() != null && TraceController.GetTraceSwitch().TraceVerbose)
                    Trace.WriteLine("ApplyResourcesInternal:\nTranslation not found for '" + objNameBuilder.ToString() + prop.Name + "'");
            }
        }

        if (control is ListView)
        {
            ListView view = control as ListView;
            for (int i = 0; i < view.Columns.Count; i++)
            {
                System.Windows.Forms.ColumnHeader h = view.Columns[i];
                // Columns are keyed by index, for example "form.list.Column.0", so reordering
                // columns changes which text each column receives.
                string resourceKey = objNameBuilder.ToString() + "Column." + i.ToString();
                string s = resources.GetString(resourceKey, culture);
                if (s != null && s.Length > 0)
                {
                    h.Text = s;
                }
            }
        }

        // Recurse into controls... Some controls may not get their resources.
        foreach (Control c in control.Controls) ApplyResourcesInternal(c);
    }

    #region ResX Utility Functions

    public void ExportResourcesToFile()
    {
        using (SaveFileDialog dialog = new SaveFileDialog())
        {
            dialog.OverwritePrompt = true;
            DialogResult result = dialog.ShowDialog();
            // Cancelling the dialog writes nothing.
            if (result != DialogResult.OK) return;
            FileInfo outFile = new FileInfo(dialog.FileName);
            // CreateNew (1) OR Truncate (5) gives 5, which is Truncate. An existing file is
            // therefore emptied, while a new path is created.
            FileMode fileMode = System.IO.FileMode.CreateNew;
            if (outFile.Exists)
            {
                fileMode |= System.IO.FileMode.Truncate;
            }
            else
            {
                // Creates any missing folders of a new path before the file is opened.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outFile.ToString()));
            }

            using (FileStream fs = outFile.Open(fileMode, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
            {
                using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
                {
                    WriteResources(sw);
                }
            }
        }
    }

    /// <summary>
    /// Writes only data elements, with no XML declaration, ResX header or root element.
    /// </summary>
    public void WriteResources(StreamWriter sw)
    {
        WriteResourcesInternal(parent, sw);
    }

    private void WriteResourcesInternal(Control control, StreamWriter sw)
    {
        if (control == null || resources == null) return;

        StringBuilder objNameBuilder = new StringBuilder();
        BuildName(control, ref objNameBuilder);

        PropertyDescriptorCollection propCollection =
            TypeDescriptor.GetProperties(control, new Attribute[] { LocalizableAttribute.Yes });
        foreach (PropertyDescriptor prop in propCollection)
        {
            if (prop.PropertyType == typeof(string))
            {
                string resourceKey = objNameBuilder.ToString() + prop.Name;
                string value = prop.GetValue(control) as string;
                EmitResourceString(resourceKey, value, sw);
            }
        }

        if (control is ListView)
        {
            ListView view = control as ListView;
            for (int i = 0; i < view.Columns.Count; i++)
            {
                System.Windows.Forms.ColumnHeader h = view.Columns[i];
                string resourceKey = objNameBuilder.ToString() + "Column." + i.ToString();
                string s = h.Text;
                EmitResourceString(resourceKey, s, sw);
            }
        }

        foreach (Control c in control.Controls) WriteResourcesInternal(c, sw);
    }

    private void EmitResourceString(string key, string value, StreamWriter tw)
    {
        // Null or empty values are skipped, which matches ApplyResources treating empty text as
        // untranslated. Key and value are XML-escaped.
        if (value == null || value.Length == 0) return;
        tw.WriteLine("<data name=\"" + System.Security.SecurityElement.Escape(key) + "\">");
        tw.WriteLine("<value>" + System.Security.SecurityElement.Escape(value) + "</value>");
        tw.WriteLine("</data>");
    }

    #endregion
}
