using System;
using System.Drawing;
using System.Resources;

namespace BrilaZo.Assemblur.VS2005
{
    /// <summary>
    /// The add-in's settings: an XmlConfiguration over one file, saved on each change so that a setting lasts.
    /// </summary>
    public class SettingsStore : XmlConfiguration
    {
        public SettingsStore(string configFile) : base(configFile, "Assemblur")
        {
            LoadFrom(configFile);
        }

        public new void SetValue(string name, object value)
        {
            base.SetValue(name, value);
            SaveAs(GetFilePath());
        }
    }

    /// <summary>
    /// The add-in's strings: a ResourceLocalizer over the resource BrilaZo.Assemblur.Strings.
    /// </summary>
    public static class ResourceText
    {
        static readonly ResourceLocalizer localizer = new ResourceLocalizer(
            new ResourceManager("BrilaZo.Assemblur.Strings", typeof(ResourceText).Assembly));

        public static string GetString(string key)
        {
            return localizer.GetString(key);
        }
    }

    /// <summary>
    /// The add-in's images, indexed by BrilaZo.Resources.Images.Id. The art is not in the sources: each is a blank placeholder.
    /// </summary>
    public static class ImageCatalog
    {
        public static readonly Image[] Images = new Image[Enum.GetValues(typeof(BrilaZo.Resources.Images.Id)).Length];

        static ImageCatalog()
        {
            for (int index = 0; index < Images.Length; index++)
            {
                Images[index] = new Bitmap(16, 16);
            }
        }
    }
}
