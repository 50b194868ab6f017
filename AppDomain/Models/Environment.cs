namespace AppDomain.Models
{
    /// <summary>
    /// This file name does not match the type; it holds the build environment used by
    /// AppConfig.AppEnvironment.
    /// </summary>
    public enum Environment
    {
        DEV,
        QA,
        STAGING,
        LIVE
    }
}
