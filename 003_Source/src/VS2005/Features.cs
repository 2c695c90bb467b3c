namespace BrilaZo.Assemblur.VS2005
{
    /// <summary>
    /// A feature that a FeatureForm offers; the window's own code does the work, so a feature holds nothing.
    /// </summary>
    public interface IFeature
    {
    }

    public class ToggleFeature : IFeature
    {
        public ToggleFeature(FeatureForm form) { }
    }

    public class GeneralFeature : IFeature
    {
        public GeneralFeature(FeatureForm form) { }
    }

    public class PreviewFeature : IFeature
    {
        public PreviewFeature(FeatureForm form) { }
    }

    public class CacheFeature : IFeature
    {
        public CacheFeature(FeatureForm form) { }
    }

    public class ReportFeature : IFeature
    {
        public ReportFeature(FeatureForm form) { }
    }

    public class LoggingFeature : IFeature
    {
        public LoggingFeature(FeatureForm form) { }
    }
}
