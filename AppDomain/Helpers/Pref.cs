/*
 * Wraps Xamarin.Essentials Preferences and SecureStorage in typed get and set calls. These catch
 * failures, report them through Log.HandleError and return null, false or 0 instead of throwing.
 * Secure-storage names are Constants.ProjectName followed by a Keys member name. GetSecureStorage
 * returns null for ClientId, BasicKey and StoreId, and GetKey assembles those three from AppConfig
 * instead. ClearAppInfo and RemoveOldPreference delete stored values by name.
 */
using AppDomain.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;


namespace AppDomain.Helpers
{
    public static class Pref
    {
        public static string GetPreference(string key)
        {
            try
            {
                // A missing key yields "", so callers such as Log.LogErrorsAndEvents get an empty
                // string; null comes back only after a failure.
                return Preferences.Get(key, "");
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }


        /// <summary>
        /// The value argument is the default returned when the key has never been set.
        /// </summary>
        public static bool GetPreference(string key, bool value)
        {
            try
            {
                return Preferences.Get(key, value);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return false;
            }
        }


        public static int GetPreference(string key, int value)
        {
            try
            {
                return Preferences.Get(key, value);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return 0;
            }
        }


        public static void SetPreference(string key, string value)
        {
            try
            {
                Preferences.Set(key, value);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        public static void SetPreference(string key, decimal value)
        {
            try
            {
                // Preferences has no decimal overload, so the value is stored as a double, and
                // precision beyond a double is rounded.
                Preferences.Set(key, (double)value);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        public static void SetPreference(string key, int value)
        {
            try
            {
                Preferences.Set(key, value);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        public static void SetPreference(string key, bool value)
        {
            try
            {
                Preferences.Set(key, value);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }


        public static async Task SetSecureStorage(Keys key, string value, [System.Runtime.CompilerServices.CallerMemberName] string callerMethod = "")
        {
            try
            {
                // The stored name is ProjectName directly followed by the enum name, e.g.
                // ProjectName + "MemberUId".
                await SecureStorage.SetAsync(Constants.ProjectName + key.ToString(), value);           
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }


        public static async Task<string> GetSecureStorage(Keys key,  [System.Runtime.CompilerServices.CallerMemberName] string callerMethod = "")
        {
            try
            {
                // These three keys are never read from secure storage; use GetKey for them.
                if (key.Equals(Keys.ClientId) || key.Equals(Keys.BasicKey) || key.Equals(Keys.StoreId))
                    return null; //GetKey
                
                return await SecureStorage.GetAsync(Constants.ProjectName + key.ToString());
            }
            catch (Exception ex)
            {
                // On a MemberUId failure, "NoMemberId" stops HandleError from calling
                // GetMemberUID, which would read this same key again.
                Log.HandleError(ex, key.Equals(Keys.MemberUId) ? "NoMemberId" : "");
                return null;
            }
        }


        public static void ClearAppInfo([System.Runtime.CompilerServices.CallerMemberName] string callerMethod = "")
        {
            try
            {
                // Every secure-storage entry is removed, but only these five preferences are
                // removed; others such as "LastErrorLogged" remain.
                SecureStorage.RemoveAll();

                Preferences.Remove("Forename");
                Preferences.Remove("Surname");
                Preferences.Remove("PointsBalance");
                Preferences.Remove("SpendBalance");
                Preferences.Remove("HomeStore");
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }





        //remove=true to call function without remove parameter - for the case of local storage - ClientId and BasicKey
        public static string GetKey(Keys key, string value = null, bool remove= true, bool convert = false, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
        {
            try
            {

                // For ClientId, BasicKey and StoreId, any value passed in is discarded and
                // replaced from AppConfig.
                if (key == Keys.ClientId)
                    value = AppConfig.ClientId1 + AppConfig.ClientId2;

                if (key == Keys.BasicKey)
                    value = AppConfig.BasicKey1 + AppConfig.BasicKey2;

                if (key == Keys.StoreId)
                {
                    value = AppConfig.StoreId;
                    // StoreId always goes through Util.DecodeBase64, whatever convert was passed.
                    convert = true;
                }

                // The two fixed marker substrings are replaced here, the first with "=" and the
                // second with nothing, before the decode step, so the decode sees the replaced
                // text.
                if (remove && !string.IsNullOrEmpty(value))
                    value = value.Replace("10lUqE02", "=").Replace("10lUqE03", "");

                if (convert && !string.IsNullOrEmpty(value))
                    value = Util.DecodeBase64(value);



                return value;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        public static void RemoveOldPreference()
        {
            try
            {
                Preferences.Remove("PartnerRequestId");
                Preferences.Remove("ClientId");
                Preferences.Remove("BasicKey"); 
            }
            catch (Exception ex)
            {
                // Failures here go only to the console, not through Log.
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Member names form part of the secure-storage names, so renaming a member means values
        /// stored under the old name are no longer found.
        /// </summary>
        public enum Keys
        {
            ClientId,
            BasicKey,
            StoreId,
            MapsKey,
            MemberUId,
            CardNumber,
            HomeStoreId,
            ApiToken
        }
    }
}
