namespace AppDomain.Models
{
    /// <summary>
    /// The build environment used by AppConfig.AppEnvironment.
    /// </summary>
    public enum Environment
    {
        DEV,
        QA,
        STAGING,
        LIVE
    }
}
