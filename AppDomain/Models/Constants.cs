/*
 * App-wide settings held in one static class. Fixed switches, file names, formats and patterns are
 * constants. Mutable static fields hold session state shared across the app, such as the access
 * token, error text and validation flags. The API base addresses and the two date values are
 * computed once, when the class is first used. Nested types give the default map position and tie
 * sign-up and identity field names to RegistrationEnum and ValidIdentityEnum values.
 */
using System;
using System.Collections.Generic;
using AppDomain.Helpers;

namespace AppDomain.Models
{

	public static class Constants
	{
        public const string TestEmailAddressTo = "qa@loyalty.example";
	    /// <summary>
	    /// File name of the local SQLite database.
	    /// </summary>
	    public const string SQLiteDBName = "JalbetorDB.db3";
	    /// <summary>
	    /// Returns the identity base address for token requests and the main API base address
	    /// otherwise.
	    /// </summary>
	    private static string GetRestApiUrl(bool isToken)
        {
            if (!isToken)
            {
                return "https://api.loyalty.example/v1";
            }
            return "https://api.loyalty.example/JalbetorIdentity";
        }

        /// <summary>
        /// Static initialisers run only once, so changing these at runtime needs a direct
        /// assignment.
        /// </summary>
        public static string RestApiUrl = GetRestApiUrl(false);
        public static string RestApiTokenUrl = GetRestApiUrl(true);
        /// <summary>
        /// Matches a run of at least three characters other than a line break.
        /// </summary>
        public const string PasswordRegex = ".{3,}";
        public const string LoremIpsumText = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.";
        /// <summary>
        /// The lookaheads require a digit and an upper-case letter somewhere in the text, and the
        /// pattern needs eight or more characters: "Secret12" matches, while "secret12" has no
        /// capital and fails.
        /// </summary>
        public static string RegisterPasswordRegex = @"((?=.*\d)(?=.*[A-Z]).{8,})";

        /// <summary>
        /// These are custom .NET format strings: dd is the day, MM the month, yy or yyyy the year,
        /// HH the 24-hour hour and mm the minutes.
        /// </summary>
        public static string Dateformat = "dd/MM/yyyy";
        public static string DateFormatShort = "dd/MM/yy";
        public static string DateFormatDash = "dd-MM-yyyy";
        public static string DateTimeFormat = "dd/MM/yy HH:mm";
        public static string TimeFormat = "HH:mm";
        public static string DefaultCultureInfo = "en";
        public const bool ShowCultureInfoMenu = false;
        public static EApiVersion AppApiVersion = EApiVersion.V9999_2021_03_01;
        /// <summary>
        /// Starts empty; TimeZoneIdDefault holds a fixed zone id beside it.
        /// </summary>
        public static string TimeZoneId = "";
        public static string TimeZoneIdDefault = "Europe/Dublin";
        public static string ProjectName = "";
        /// <summary>
        /// Mutable process-wide state: every reader sees the last value written.
        /// </summary>
        public static string AccessToken = "";
        public static string TokenExpiration = "";
        public static int ApiAttemptsCount = 0;
        public static string OfflineMessage = "";
        public static string GeneralErrorMessage = "";
        public static string NoServerMessage = "";
        public static string UnhandledErrorMessage = "";
        public static string NavBarText = "";
        public static string Title = "";
        public static string PreviousPage = "";
        public static string AppStoreVersion = "";
        /// <summary>
        /// Null rather than empty until it is assigned.
        /// </summary>
        public static string ApiVersion = null;
        public static bool ItWasOfflineOrRedeemed=false;
        public static bool ItWasOfflineOrNoServer = false;
        public static bool ItWasClosedTheApp = false;
        
        /// <summary>
        /// Cached images are kept for one day.
        /// </summary>
        public static TimeSpan CacheImageDuration = TimeSpan.FromDays(1);

        public static string DateTimeformat = "";
        public static bool RegisterEmailValid = true;
        public static bool RegisterPasswordValid = true;
        public static bool RegisterConfirmPasswordValid = true;
        public static bool RegisterMobileValid = true;
        public static bool ProfileMobileValid = true;

        public const bool IsScrollDownIndicatorVisible = true;
        public static TimeSpan ScrollDownIndicatorTimer = TimeSpan.FromSeconds(3);

        public static bool IsFirstTime = true;
        public static bool IsNewLoginRequired = false;

        public static bool IsMenuNotificationsLoaded = false;
        /// <summary>
        /// Computed once, at first use of the class, as 18 years before that moment; it does not
        /// move forward while the app keeps running.
        /// </summary>
        public static DateTime MaxDateOfBirth = DateTime.Now.AddYears(-18);
        public static bool TheCrashWasReported = false;

        /// <summary>
        /// These stay null until they are assigned.
        /// </summary>
        public static Dictionary<string, string> ApiErrors;
        /// <summary>
        /// Const fields are copied into the code that reads them, so changing one means rebuilding
        /// that code too.
        /// </summary>
        public const bool HomePointsAnimated = true;
        public const bool AppCenterLogEvents = true;
        public const bool AppCenterLogApiErrors = true;
        public const bool AppCenterLogEventsByMember = false;
        public const bool AppCenterLogErrors = false;
        public const bool AppCenterLogErrorsAsEvents = true;
        public const bool AppCenterCheckHasCrashed = true;
        public const bool CheckAppVersion = false;
        public const bool PlaySuccessSoundEnabled = true;
        public const string PlaySuccessFileName = "Competition_Success.mp3";

        public static List<RegistrationItem> RegistrationRequiredItems;
        public static List<ProfileItem> ProfileRequiredItems;

        /// <summary>
        /// No store is selected until one is assigned.
        /// </summary>
        public static Store SelectedStore = null;
        // find store
        public const bool SearchByStoreNameEnabled = true;
        public const bool SearchByAddressEnabled = true;
        public const bool SearchByCountyEnabled = true;
        public const bool SearchByCountryEnabled = true;
        public const bool SearchByPostcodeEnabled = true;
        public static double GoogleMapsDistanceFromMeters = 900;
        /// <summary>
        /// Set once, at first use of the class, to one hour before that moment.
        /// </summary>
        public static DateTime SavedStoresListDuration = DateTime.Now.AddHours(-1);

        // Competitions App Specific Image Changes
        public const string GenericBlankImage= "BlankImage.png";
        public const string GenericNoImageAvailable = "BlankImage2.png";
        public const string CompetitionsAppBlankImage = "BlankImage.png";

        public static string ErrorCode =string.Empty;
        public static string ErrorMessage = string.Empty;
        //Errors that require the member be logged out and sent back to log in/reg
        public static string[] InvalidErrorCodes = {"WS1", "WS6", "WS11"};
        /// <summary>
        /// The codes listed here are kept apart from InvalidErrorCodes, which the comment above
        /// ties to logging the member out.
        /// </summary>
        public static string[] ValidErrorCodes = {"WS13", "WS14", "WS15", "WS17", "WS18", "WS30", "WS40", "WS41", "WS42", "WS43", "WS44", "WS45", "WS46", "WS53", "WS55", "WS56", "WS58", "WS59", "WS61", "WS62", "WS67", "WS68", "WS162", "WS163"};
        public static string[] ValidErrorMsgs = {"Corresponding Username to specified Username could not be found"};
        public const bool ShowTranslatedApiErrorsFromResources = true;
        public const bool ShowGenericApiErrorsFromResources = true;

        public const int OfferType50 = 50;
        public const int OfferType76 = 76;

        /// <summary>
        /// Where the store map starts when the device location is not known.
        /// </summary>
        public static class DefaultMapLocation
        {
            public const double Lat = 53.4129;
            public const double Lng = -8.2439;
            public const double DistanceInKm = 200;
        }

        /// <summary>
        /// Sign-up fields by the RegistrationEnum number that their RegItem.ItemID holds.
        /// </summary>
        public enum MemberRegistrationFields
        {
            /// <summary>
            /// Each member takes the number of its RegistrationEnum value, so casting between the
            /// two enums keeps the meaning. Quadator carries the CardNumber value, and Addr3 and
            /// Addr4 carry Town and PostCode.
            /// </summary>
            Title = RegistrationEnum.Title,
            FirstName = RegistrationEnum.FirstName,
            Surname = RegistrationEnum.Surname,
            Email = RegistrationEnum.Email,
            Password = RegistrationEnum.Password,
            PasswordConfirm = RegistrationEnum.ConfirmPassword,
            Quadator = RegistrationEnum.CardNumber,
            Addr1 = RegistrationEnum.Addr1,
            Addr2 = RegistrationEnum.Addr2,
            Addr3 = RegistrationEnum.Town,
            Addr4 = RegistrationEnum.PostCode,
            County = RegistrationEnum.County,
            MobileNumber = RegistrationEnum.MobileNo,
            DateOfBirth = RegistrationEnum.DOB,
            Gender = RegistrationEnum.Gender,
            HomeStore = RegistrationEnum.HomeStore,
            MobileCountry = RegistrationEnum.MobileCountry
        }

        /// <summary>
        /// The IdentityTypeId sent to validate a member identity: email, card number or mobile.
        /// </summary>
        public enum AskUserIdentityFields
        {
            /// <summary>
            /// The values equal their ValidIdentityEnum counterparts: email, partner card and
            /// mobile, in that order.
            /// </summary>
            AskHoldUser = ValidIdentityEnum.IsEmailValid,
            AskUserPersonalInfo = ValidIdentityEnum.IsPartnerCardValid,
            AskUserMobileInfo = ValidIdentityEnum.IsMobileValid
        }
    }
}
