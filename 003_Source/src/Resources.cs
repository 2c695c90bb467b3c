namespace BrilaZo.Resources.Images
{
    public enum Id
    {
        Green_X,
        Disable
    }
}

// Named by the using directives of ProjectHelper.cs and CommandBarItemInfo.cs, which use nothing from them.
namespace BrilaZo.Resources.Localization
{
}

namespace BrilaZo.Resources.Logging
{
}
