/*
 * Reports handled errors, crashes and page usage to App Center Analytics as custom events.
 * HandleError and HandleEventApiError collect the caller's file, member and line through
 * caller-info attributes and resolve a member id through GetMemberUID. They then build a property
 * map in GetProperties and pass it to LogErrorsAndEvents, which skips a message equal to the last
 * one stored in preferences. GetMemberUID also sets the App Center user id as a side effect.
 * Failures inside these helpers are caught and sent to the console, Crashes.TrackError or
 * HandleError instead of being thrown.
 */
using AppDomain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace AppDomain.Helpers
{
    public static class Log
    {

        public static async void HandleError(Exception ex, string userName = "", [CallerFilePath] string path = "", [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            try
            {
                // Handling any error resets the shared API attempt counter kept in Constants to
                // zero.
                if (Constants.ApiAttemptsCount > 0)
                    Constants.ApiAttemptsCount = 0;

                var detail = "";
                var method = "";
                var filename = "Unknown";
                // The file name is the last segment after a backslash, so "C:\src\App\Page.cs"
                // gives "Page.cs"; a path with no backslash is used whole.
                string[] paths = path.Split('\\');
                if (paths != null && paths.Length > 0)
                    filename = paths.Last();
                else
                {
                    var rootNameSpace = typeof(Log).Namespace.Replace(".Helpers", "");
                    detail = ex.StackTrace.Replace("Xamarin.Forms.Xaml.", "").Replace(rootNameSpace, "").Replace("ViewModels", "").Replace("at ", "at:").Replace(" ", "");
                }

                method = filename == "Unknown" ? detail : memberName;
                // A supplied userName wins; otherwise the member id is read through GetMemberUID.
                // Because HandleError is async void, callers return before this await completes,
                // and later failures are caught below.
                var actualUsername = !string.IsNullOrEmpty(userName) ? userName : await GetMemberUID();
                LogErrorsAndEvents(ex, GetProperties(ex, filename, method, actualUsername, lineNumber));
            }
            catch (Exception handleErrorEx)
            {
                // The failure of HandleError itself is logged with minimal properties; the
                // CallerMemberName default in GetProperties makes its "Main Method" read
                // "HandleError".
                LogErrorsAndEvents(handleErrorEx, GetProperties(handleErrorEx));
            }
        }



        /// <summary>
        /// Builds the event properties; empty strings are left out. Keys are added with Add, which
        /// throws on a duplicate, and that is why the two "Main Method" checks are mutually
        /// exclusive.
        /// </summary>
        private static Dictionary<string, string> GetProperties(Exception ex, string filename = "", string method = "", string memberId = "", int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            var properties = new Dictionary<string, string>();
            try
            {
                if (!string.IsNullOrEmpty(memberId))
                    properties.Add("MemberId", memberId);
                if (!string.IsNullOrEmpty(filename))
                    properties.Add("File Name", filename);
                if (!string.IsNullOrEmpty(method))
                    properties.Add("Main Method", method);

                if (string.IsNullOrEmpty(method))
                   properties.Add("Main Method", memberName);

                properties.Add("DateTime", DateTime.UtcNow.ToString());
                if (ex != null)
                {
                    properties.Add("Line Number", GetLineNumber(ex, lineNumber));

                    // An inner exception supplies "Error Source" and "Inner Message"; without one,
                    // the outer exception supplies "Error Source" and "Error Method" from its
                    // TargetSite.
                    properties.Add("Error Type", ex.GetType().ToString() ?? "");
                    properties.Add("Error Message", ex.Message ?? "");
                    if (ex.InnerException != null)
                    {
                        properties.Add("Error Source", ex.InnerException.Source ?? "");
                        properties.Add("Inner Message", ex.InnerException.Message ?? "");

                    }
                    else
                    {
                        properties.Add("Error Source", ex.Source ?? "");
                        properties.Add("Error Method", ex.TargetSite != null ? ex.TargetSite.ToString() : "");
                    }
                }
            }
            catch (Exception getPropertiesEx)
            {
                // If building fails partway, the properties gathered so far are still returned.
                Console.WriteLine(getPropertiesEx.Message);
            }
            return properties;
        }




        /// <summary>
        /// Sends an event only when the message differs from the last one stored under
        /// "LastErrorLogged". The sequence A, A, B, A therefore sends A, B, A, while repeats in a
        /// row are dropped.
        /// </summary>
        private static void LogErrorsAndEvents(Exception ex, Dictionary<string, string> properties)
        {
            try
            {
                var lastErrorLogged = Pref.GetPreference("LastErrorLogged");
                if (string.IsNullOrEmpty(lastErrorLogged) || !lastErrorLogged.Equals(ex.Message))
                {
                    Pref.SetPreference("LastErrorLogged", ex.Message);
                    Analytics.TrackEvent("Exception: " + ex.Message, properties);
                }
            }
            catch (Exception logEx)
            {
                Console.WriteLine(logEx.Message);
            }
        }


        public static void HandleCrash(Microsoft.AppCenter.Crashes.ErrorReport crashReport)
        {
            try
            {
                if (crashReport?.StackTrace == null)
                    return;
                // The crash stack trace is split on newlines, and at most its first four lines are
                // attached as properties.
                var lines = crashReport.StackTrace.Split('\n');
                if (lines != null && lines.Any())
                {
                    var properties = new Dictionary<string, string>
                        {
                            { "DateTime", DateTime.UtcNow.ToString() },
                            { "StackTrace Line 1", lines[0] },  //error type
                        };
                    if (lines.Count() > 1)
                        properties.Add("StackTrace Line 2", lines[1]); //Message
                    if (lines.Count() > 2)
                        properties.Add("StackTrace Line 3", lines[2]);
                    if (lines.Count() > 3)
                        properties.Add("StackTrace Line 4", lines[3]);
                    Analytics.TrackEvent("Crash: " + lines[0], properties);

                }
            }
            catch (Exception ex)
            {
                // A failure here goes through HandleError, so it is reported as an exception event
                // rather than a crash event.
                HandleError(ex);
            }

        }


        private static string GetLineNumber(Exception ex, int catchLineNumber)
        {
            try
            {
                // An exception that was created but never thrown has no stack trace, so an
                // exception built by HandleEventApiError reports an empty line number, not the
                // caller's line.
                if (string.IsNullOrEmpty(ex.StackTrace))
                    return "";

                var trace = ex.StackTrace.Split(':');
                // Takes the text after the last colon as the line number, so a frame ending ":line
                // 42)" gives "42"; if there is no colon, or the text is empty or "0", the caller's
                // line is used.
                var lineNo = trace.Length > 1 ? trace.Last().Replace("line", "").Trim().Replace(")", "").Replace("}", "") : "";
                if (string.IsNullOrEmpty(lineNo) || lineNo.Equals("0"))
                    lineNo = catchLineNumber.ToString();
                return lineNo;
            }
            catch (Exception getLineNumberEx)
            {
                Console.WriteLine(getLineNumberEx.Message);
                return catchLineNumber.ToString();
            }
        }



        public static async Task<string> GetMemberUID(string memberUidOrEmail = null, [CallerMemberName] string memberName = "")
        {
            try
            {
                if (string.IsNullOrEmpty(memberUidOrEmail))
                {
                    memberUidOrEmail = await Pref.GetSecureStorage(Pref.Keys.MemberUId);
                    if (!string.IsNullOrEmpty(memberUidOrEmail))
                        return memberUidOrEmail;
                }

                if (string.IsNullOrEmpty(memberUidOrEmail))
                    return "NoMemberId";

                if (memberUidOrEmail.Contains("@"))
                    return Util.RemoveUserNameTailToObfuscate(memberUidOrEmail);

                return memberUidOrEmail;
            }
            catch (Exception ex)
            {
                // Passing "NoMemberId" as userName makes HandleError use it directly instead of
                // calling GetMemberUID again.
                Log.HandleError(ex, "NoMemberId");
                return "NoMemberId";
            }
            finally
            {
                // The finally block runs on every path and passes memberUidOrEmail as it stands at
                // that moment; an empty value leaves the App Center user id unchanged.
                SetUserIdOnAppCenterLog(memberUidOrEmail);
            }
        }




        private static void SetUserIdOnAppCenterLog(string memberId = null)
        {
            try
            {
                if (!string.IsNullOrEmpty(memberId))
                {
                    AppCenter.SetUserId(memberId);
                }
            }
            catch (Exception ex)
            {
                // Failures here go to Crashes.TrackError, not HandleError.
                Crashes.TrackError(ex);
            }
        }




        private static bool UntrackedPage(string targetPage)
        {
            try
            {
                // The match is case-sensitive, so "HomePage" and "StoreHome" are excluded from
                // access statistics but "home" is not.
                return targetPage.Contains("Home");

            }
            catch (Exception ex)
            {
                HandleError(ex);
                return false;
            }
        }



        public static async Task LogEventPageAction([CallerMemberName] string memberName = "")
        {
        }



        public static void HandleEventPageAccess(string pageName, PageEnum pageId)
        {
        }



        public static void LogEventPageAction(EPageAction pageAction, [CallerMemberName] string memberName = "")
        {
            try
            {
                // The event uses the enum member's description from Util.GetEnumDescription; an
                // empty description sends nothing.
                var pageActionType = Helpers.Util.GetEnumDescription(pageAction);
                if (!string.IsNullOrEmpty(pageActionType))
                {
                    Analytics.TrackEvent("Event Page Action Statistics", new Dictionary<string, string> { { "Action", pageActionType } });
                }
            }
            catch (Exception ex)
            {                
                HandleError(ex);
            }
        }

        public static void LogEventPageAccess(string pageName, [CallerMemberName] string memberName = "")
        {
            try
            {
                if (string.IsNullOrEmpty(pageName))
                    return;

                // A null or empty name has already returned above, so the Contains call in
                // UntrackedPage receives a string.
                if (UntrackedPage(pageName))
                    return;

                // The page name is passed through Util.UpperToTitleCase before it is sent.
                Analytics.TrackEvent("Event Page Access Statistics", new Dictionary<string, string> { { "Page", Util.UpperToTitleCase(pageName) } });
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }


        public static void HandleEventApiError(string errorCode = "", string errorMessage = "", string userName = "", [CallerFilePath] string path = "", [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            try
            {
                // Code "404" with message "Not Found" gives "API Error - 404 - Not Found"; a
                // missing part is left out along with its separator.
                var apiError = $"API Error";
                if (!string.IsNullOrEmpty(errorCode))
                    apiError += " - " + errorCode;
                if (!string.IsNullOrEmpty(errorMessage))
                    apiError += " - " + errorMessage;

                // The caller's path, line and member are forwarded, so the event names the
                // original call site rather than this method.
                HandleError(new Exception(apiError), userName, path, lineNumber, memberName);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
    }
}
