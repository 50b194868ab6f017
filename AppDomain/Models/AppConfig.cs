/*
 * Static settings: a compile-time environment, assignable id and key strings, and API version
 * names.
 */
namespace AppDomain.Models
{
    public static class AppConfig
    {
        public const Environment AppEnvironment = Environment.LIVE;
        /// <summary>
        /// These strings have no initializer, so each is null until assigned.
        /// </summary>
        public static string ClientId1;
        public static string ClientId2;
        public static string BasicKey1;
        public static string BasicKey2;
        public static string StoreId;
    }
    public enum EApiVersion
    {
        V9999_2021_03_01,
        V9998_2023_09_20
    }
}
