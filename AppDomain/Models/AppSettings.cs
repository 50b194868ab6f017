/*
 * Stored app settings row, with helpers that split a dotted version string into its parts, taken
 * either from the stored AppVersion or from a given string.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
	public class AppSettings
	{
	    [PrimaryKey, AutoIncrement]
	    public int ID { get; set; }
	    public string AppVersion { get; set; }
	    public DateTime? LastStoresListUpdate { get; set; }

	    public string[] GetAppVersionArray()
	    {
	        try
	        {
	            // "2.10.3" splits into "2", "10" and "3"; a null or empty version returns null,
	            // not an empty array.
	            return (!string.IsNullOrEmpty(AppVersion)) ? AppVersion.Split('.') : null;
	        }
	        catch(Exception)
	        {
	            return null;
	        }
	    }

        public string[] GetAppVersionArray(string appVersion)
        {
            try
            {
                return (!string.IsNullOrEmpty(appVersion)) ? appVersion.Split('.') : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
