/*
 * Starts the app under Prism with DryIoc. It registers the navigable pages and services, builds
 * the shared colours, fonts and styles, and fills the global Constants. It then opens the local
 * SQLite store, fills it from bundled data, and routes to home or intro based on the stored login
 * state. OnInitialized fixes that order, and the static DbService it creates backs the lookup and
 * loading helpers below. Login and Logout keep the "isLoggedIn" preference and IsUserLoggedIn in
 * step, and a connectivity handler opens the Offline page modally when the connection drops.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using BrideRen.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Plugin.Popups;
using BrideRen.Resources;
using BrideRen.Services;
using Plugin.Connectivity;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using AppDomain.Services;

namespace BrideRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The Prism base constructor runs its setup, which calls RegisterTypes and then
        /// OnInitialized, so both have run before this constructor returns.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer) { }

        #region Constants

        /// <summary>
        /// {0} is filled with string.Format, usually from exception details.
        /// </summary>
        public const string ConnectivityExceptionMessage = "Error cheking Connectivity status, {0}";
        public const string UnexpectedErrorMessage = "We are having problems with your request, please try again in a few minutes";

        #endregion

        #region Constructor


        #endregion

        #region App state

        /// <summary>
        /// Hides Application.Current with a typed cast, which throws InvalidCastException if the
        /// running Application is some other type.
        /// </summary>
        public new static App Current => (App)Application.Current;

        /// <summary>
        /// Null until OnInitialized assigns it, so the helpers below that read it fail if they run
        /// earlier.
        /// </summary>
        public static DBService DbService { get; private set; }

        /// <summary>
        /// Startup sets it from the database; after that, Login and Logout set it together with the
        /// preference flag.
        /// </summary>
        public static bool IsUserLoggedIn { get; private set; }

        #endregion

        #region Overrides

        protected override void OnInitialized()
        {
            // Builds the resource dictionary in code. It must run before the first navigation so
            // pages that look up these keys find them.
            InitializeComponent();

            SetConstants();
            // The platform's IFileHelper turns the database file name into a full local path, so
            // the file's location differs per platform.
            DbService = new DBService(DependencyService.Get<IFileHelper>().GetLocalFilePath(Constants.SQLiteDBName));
            // The tables have to exist before LoadTables inserts rows into them.
            DbService.CreateAllTables();
            LoadTables();

            // A member who logged in before starts at home; anyone else at the intro screen.
            IsUserLoggedIn = GetIsUserLoggedIn();
            if (IsUserLoggedIn)
                GoHome();
            else
                GoIntro();

            // This subscribes once at startup. The handler is never removed, so it stays active
            // for the app's lifetime.
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register is transient in Prism, so each resolve gets a new BaseService.
            containerRegistry.Register<IBaseService, BaseService>();

            // These registration keys must match the segment strings passed to NavigateAsync, such
            // as "Login".
            containerRegistry.RegisterForNavigation<Main>("Index");
            // The "Navigation" segment wraps the next page in a NavigationPage, which gives Home
            // its bar in the GoHome path.
            containerRegistry.RegisterForNavigation<NavigationPage>("Navigation");
            containerRegistry.RegisterForNavigation<BrideRen.Views.Intro>("Intro");
            containerRegistry.RegisterForNavigation<Login>("Login");
            containerRegistry.RegisterForNavigation<SignUp>("SignUp");
            containerRegistry.RegisterForNavigation<ForgotPwd>("ForgotPwd");
            containerRegistry.RegisterForNavigation<Home>("Home");
            containerRegistry.RegisterForNavigation<FindStore>("FindStore");
            containerRegistry.RegisterForNavigation<LoyaltyCard>("LoyaltyCard");
            containerRegistry.RegisterForNavigation<Transactions>("Transactions");
            containerRegistry.RegisterForNavigation<Messages>("Messages");
            containerRegistry.RegisterForNavigation<BrideRen.Views.Message>("Message");
            containerRegistry.RegisterForNavigation<Rewards>("Rewards");
            containerRegistry.RegisterForNavigation<BrideRen.Views.Reward>("Reward");
            containerRegistry.RegisterForNavigation<Competitions>("Competitions");
            containerRegistry.RegisterForNavigation<BrideRen.Views.Competition>("Competition");
            containerRegistry.RegisterForNavigation<Surveys>("Surveys");
            containerRegistry.RegisterForNavigation<BrideRen.Views.Survey>("Survey");
            containerRegistry.RegisterForNavigation<Offers>("Offers");
            containerRegistry.RegisterForNavigation<BrideRen.Views.Offer>("Offer");
            containerRegistry.RegisterForNavigation<OfferReserve>("OfferReserve");
            containerRegistry.RegisterForNavigation<OffersReserve>("OffersReserve");
            containerRegistry.RegisterForNavigation<OfferReservePopup>("OfferReservePopup");
            containerRegistry.RegisterForNavigation<ContactUs>("ContactUs");
            containerRegistry.RegisterForNavigation<WebViewPage>("WebViewPage");
            containerRegistry.RegisterForNavigation<Offline>("Offline");
            containerRegistry.RegisterForNavigation<Profile>("Profile");
            // Swaps in a navigation service that can also push popup pages, so popup views can be
            // reached with NavigateAsync.
            containerRegistry.RegisterPopupNavigationService();
        }

        #endregion

        #region "Connectivity"

        /// <summary>
        /// Passes "Mode" = "Offline" to the Offline page, and true makes the push modal, which is
        /// the stack that the duplicate check looks at.
        /// </summary>
        void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // When the connection drops, the offline screen opens over the page shown, unless it
            // is the one shown already; its retry goes back to that page once the connection is
            // there again. An App started before this one in the same process still hears the
            // event, and leaves it to the current.
            if (!e.IsConnected && Current == this && !(MainPage?.Navigation.ModalStack.LastOrDefault() is Offline))
                Device.BeginInvokeOnMainThread(() => NavigationService.NavigateAsync("Offline", new NavigationParameters { { "Mode", "Offline" } }, true));
        }

        #endregion

        #region Navigation

        /// <summary>
        /// The preference write persists the login across restarts, and GoHome's absolute path
        /// drops the intro and login pages from the back stack.
        /// </summary>
        public void Login()
        {
            Pref.SetPreference("isLoggedIn", true);
            IsUserLoggedIn = true;
            GoHome();
        }

        /// <summary>
        /// ClearAppInfo runs before the flag is written, so the flag ends up false even if clearing
        /// removed it. The static messages badge is reset so it doesn't carry into the next
        /// session.
        /// </summary>
        public void Logout(bool animated)
        {
            Pref.ClearAppInfo();
            Pref.SetPreference("isLoggedIn", false);
            IsUserLoggedIn = false;
            ViewModels.MainViewModel.ClearMessagesBadge();
            GoIntro();
        }

        /// <summary>
        /// The leading slash resets the whole stack: Main is the root, then a NavigationPage with
        /// Home inside.
        /// </summary>
        public void GoHome(bool animated = true) => NavigationService.NavigateAsync("/Index/Navigation/Home", null, null, animated);

        /// <summary>
        /// Absolute path, so Intro becomes the only page and back cannot return to the signed-in
        /// screens.
        /// </summary>
        public void GoIntro() => NavigationService.NavigateAsync("/Intro");

        /// <summary>
        /// Reads the state from the database, not from the "isLoggedIn" preference that Login and
        /// Logout write.
        /// </summary>
        public bool GetIsUserLoggedIn() => DbService.GetIsUserLoggedIn();

        public void UpdateMenuItem(string targetPage, int lastTargetPageId) => DbService.UpdateMenuItem(targetPage, lastTargetPageId);

        /// <summary>
        /// The alert shows the app version on one line and the current UI culture's display name on
        /// the next, titled with Constants.ProjectName.
        /// </summary>
        public Task DisplayAppVersionAndLanguage()
            => MainPage.DisplayAlert(Constants.ProjectName, $"{Util.GetAppVersion()}\n{CultureInfo.CurrentUICulture.DisplayName}", CommonResources.ConfirmOk);

        #endregion

        #region Start-up

        /// <summary>
        /// The settings the rest of the code reads and nothing else sets; the API error texts come
        /// from ApiErrorsResources, keyed by their WS code.
        /// </summary>
        static void SetConstants()
        {
            // ProjectName is the title of the version alert.
            Constants.ProjectName = "BrideRen";
            Constants.OfflineMessage = AppDomain.Resources.OfflineResources.OfflineMessage;
            Constants.NoServerMessage = AppDomain.Resources.OfflineResources.NoServerMessage;
            Constants.UnhandledErrorMessage = AppDomain.Resources.OfflineResources.UnhandledErrorMessage;
            Constants.GeneralErrorMessage = CommonResources.GeneralErrorMessage;
            Constants.NavBarText = CommonResources.NavBarText;
            // Reads the invariant (neutral) resource set only, so the error texts are never
            // localized. Each value is cast to string, so a non-string resource would throw
            // InvalidCastException.
            Constants.ApiErrors = ApiErrorsResources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true)
                .Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
        }

        /// <summary>
        /// Fills the local tables from the bundled data files; each loader skips a table that
        /// already holds its data.
        /// </summary>
        static void LoadTables()
        {
            // One XmlService writes every table through the same DbService.
            var xmlService = new XmlService(DbService);
            xmlService.LoadClient();
            xmlService.LoadPages();
            xmlService.LoadIntro();
            xmlService.LoadMenu();
            xmlService.LoadHomeMenu();
            xmlService.LoadPointsFilterItems();
            xmlService.LoadProfileItems();
            // Profile fills its pickers from the same tables as sign-up.
            LoadSignUpTables(xmlService);
        }

        static void LoadSignUpTables(XmlService xmlService)
        {
            xmlService.LoadCountries();
            xmlService.LoadCounties();
            xmlService.LoadTitles();
            xmlService.LoadRegistrationItems();
        }

        /// <summary>
        /// Runs the sign-up loaders on a thread-pool thread with their own XmlService, so awaiting
        /// callers don't block the UI while the tables refill.
        /// </summary>
        public Task LoadSignUpTablesAsync() => Task.Run(() => LoadSignUpTables(new XmlService(DbService)));

        #endregion

        #region Resources

        /// <summary>
        /// Styles added without a key are implicit and apply to every element of their type. Keyed
        /// ones apply only where a page references them.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            var mainColor = Color.FromHex("#FF1700");
            var accentColor = Color.White;
            var accentColor3 = Color.FromHex("#DEDEDE");
            var bgColor = Color.White;
            var titleTextColor = Color.FromHex("#FF1700");
            var mainTextColor = Color.Black;
            var entryPlaceholderColor = Color.Black;
            var entryTextColor = Color.Black;
            var entryBackgroundColor = Color.FromHex("#DEDEDE");
            var errorColor = Color.FromHex("#FF1700");

            resources.Add("MainColor", mainColor);
            resources.Add("AccentColor", accentColor);
            resources.Add("AccentColor3", accentColor3);
            resources.Add("MainLightColor", Color.FromHex("#FF1700"));
            resources.Add("AccentLightColor", Color.FromHex("#FF1700"));
            resources.Add("BGColor", bgColor);
            resources.Add("TitleTextColor", titleTextColor);
            resources.Add("MainTextColor", mainTextColor);
            resources.Add("GrayTextColor", Color.FromHex("#808285"));
            resources.Add("GrayTextColor2", Color.FromHex("#4E4E4E"));
            resources.Add("AccentTextColor", Color.FromHex("#FF1700"));
            resources.Add("EntryPlaceholderColor", entryPlaceholderColor);
            resources.Add("EntryTextColor", entryTextColor);
            resources.Add("EntryBackgroundColor", entryBackgroundColor);
            resources.Add("ActivityIndicatorColor", Color.FromHex("#FF1700"));
            resources.Add("FilterColor1", Color.FromHex("#808285"));
            resources.Add("FilterColor2", Color.FromHex("#FF1700"));
            resources.Add("ErrorColor", errorColor);
            resources.Add("ValidateErrorColor", Color.FromHex("#FF1700"));
            resources.Add("LockedBtnBackgroundColor", Color.FromHex("#9C9C9C"));
            resources.Add("LockedBtnTextColor", Color.FromHex("#808285"));
            resources.Add("UnLockedBtnBackgroundColor", Color.FromHex("#FF1700"));
            resources.Add("UnLockedBtnTextColor", Color.White);
            resources.Add("CacheImageBackgroundColor", Color.Gray);
            resources.Add("OpeningHoursBackgroundColor", Color.FromHex("#FF1700"));
            resources.Add("StoreDetailBackgroundColor", Color.FloralWhite);

            resources.Add(new Style(typeof(NavigationPage))
            {
                Setters =
                {
                    CreateSetter(NavigationPage.HasNavigationBarProperty, true),
                    CreateSetter(NavigationPage.BarTextColorProperty, mainColor),
                    CreateSetter(NavigationPage.BarBackgroundColorProperty, bgColor)
                }
            });

            var errorFontSize = ForPlatforms(14d, 14d);
            var microFontSize = ForPlatforms(12d, 13d);
            var smallFontSize = ForPlatforms(14d, 15d);
            var mediumFontSize = ForPlatforms(15d, 16d);
            var largeFontSize = ForPlatforms(20d, 20d);
            var hugeFontSize = ForPlatforms(28d, 30d);
            var defaultFontFamily = ForPlatforms("QuadatorSansMedium", "QuadatorSansMedium");
            var defaultFontFamilyBold = ForPlatforms("QuadatorSansBold", "QuadatorSansBold");
            var defaultFontFamilyExtraBold = ForPlatforms("QuadatorSansExtraBold", "QuadatorSansExtraBold");

            resources.Add("ErrorFontSize", errorFontSize);
            resources.Add("MicroFontSize", microFontSize);
            resources.Add("SmallFontSize", smallFontSize);
            resources.Add("MediumFontSize", mediumFontSize);
            resources.Add("LargeFontSize", largeFontSize);
            resources.Add("HugeFontSize", hugeFontSize);
            resources.Add("DefaultFontFamily", defaultFontFamily);
            resources.Add("DefaultFontFamilyBold", defaultFontFamilyBold);
            resources.Add("DefaultFontFamilyExtraBold", defaultFontFamilyExtraBold);

            resources.Add("PoweredByStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    CreateSetter(Label.TextColorProperty, titleTextColor),
                    CreateSetter(Label.FontSizeProperty, (double)smallFontSize),
                    CreateSetter(Label.FontFamilyProperty, (string)defaultFontFamily),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                    CreateSetter(Label.PaddingProperty, new Thickness(0, 0, 0, 10))
                }
            });

            resources.Add(new Style(typeof(Entry))
            {
                Setters =
                {
                    CreateSetter(VisualElement.BackgroundColorProperty, entryBackgroundColor),
                    CreateSetter(Entry.PlaceholderColorProperty, entryPlaceholderColor),
                    CreateSetter(Entry.TextColorProperty, entryTextColor),
                    CreateSetter(Entry.FontFamilyProperty, (string)defaultFontFamily),
                    CreateSetter(VisualElement.HeightRequestProperty, 40d),
                    CreateSetter(Entry.FontSizeProperty, 14d)
                }
            });

            resources.Add("BaseEntry", new Style(typeof(Entry))
            {
                Setters =
                {
                    CreateSetter(VisualElement.BackgroundColorProperty, entryBackgroundColor),
                    CreateSetter(Entry.PlaceholderColorProperty, entryPlaceholderColor),
                    CreateSetter(Entry.TextColorProperty, entryTextColor),
                    CreateSetter(Entry.FontFamilyProperty, (string)defaultFontFamily),
                    CreateSetter(VisualElement.HeightRequestProperty, 40d),
                    CreateSetter(Entry.FontSizeProperty, 14d),
                    CreateSetter(View.MarginProperty, new Thickness(0, 0, 0, 0))
                }
            });

            resources.Add("FooterLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    CreateSetter(Label.PaddingProperty, new Thickness(0, 0, 0, 10)),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.EndAndExpand),
                    CreateSetter(Label.TextColorProperty, titleTextColor),
                    CreateSetter(Label.FontFamilyProperty, (string)defaultFontFamily),
                    CreateSetter(Label.FontSizeProperty, 14d)
                }
            });

            resources.Add(new Style(typeof(Label))
            {
                Setters =
                {
                    CreateSetter(Label.FontSizeProperty, (double)mediumFontSize)
                }
            });

            resources.Add("LabelTitleStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    CreateSetter(Label.TextColorProperty, titleTextColor),
                    CreateSetter(Label.FontSizeProperty, (double)largeFontSize),
                    CreateSetter(Label.FontFamilyProperty, (string)defaultFontFamilyBold),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center)
                }
            });

            resources.Add("EmptyTextStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    CreateSetter(Label.TextColorProperty, titleTextColor),
                    CreateSetter(Label.FontAttributesProperty, FontAttributes.Bold),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                    CreateSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
                    CreateSetter(View.MarginProperty, new Thickness(20, 0)),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand)
                }
            });

            resources.Add("BaseValidateStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    CreateSetter(Label.FontSizeProperty, (double)errorFontSize),
                    CreateSetter(Label.FontAttributesProperty, FontAttributes.Italic),
                    CreateSetter(Label.TextColorProperty, errorColor),
                    CreateSetter(View.MarginProperty, new Thickness(0, 0, 0, 0))
                }
            });

            var mainButtonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    CreateSetter(VisualElement.BackgroundColorProperty, mainColor),
                    CreateSetter(VisualElement.HeightRequestProperty, 40d),
                    CreateSetter(Button.TextColorProperty, accentColor),
                    CreateSetter(Button.FontSizeProperty, 14d),
                    CreateSetter(Button.FontFamilyProperty, (string)defaultFontFamily),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Start),
                    CreateSetter(Button.CornerRadiusProperty, 10)
                }
            };
            resources.Add("MainButtonStyle", mainButtonStyle);

            resources.Add("SecondButtonStyle", new Style(typeof(Button))
            {
                BasedOn = mainButtonStyle,
                Setters =
                {
                    CreateSetter(VisualElement.BackgroundColorProperty, accentColor3),
                    CreateSetter(Button.TextColorProperty, mainTextColor)
                }
            });

            resources.Add("ThirdButtonStyle", new Style(typeof(Button))
            {
                BasedOn = mainButtonStyle,
                Setters =
                {
                    CreateSetter(VisualElement.BackgroundColorProperty, Color.Transparent),
                    CreateSetter(Button.TextColorProperty, mainTextColor)
                }
            });

            resources.Add("ImageBackStyle", new Style(typeof(Image))
            {
                Setters =
                {
                    CreateSetter(VisualElement.HeightRequestProperty, 25d),
                    CreateSetter(VisualElement.WidthRequestProperty, 25d),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Start),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Start)
                }
            });

            resources.Add("ImageTitleStyle", new Style(typeof(Image))
            {
                Setters =
                {
                    CreateSetter(VisualElement.HeightRequestProperty, 42d),
                    CreateSetter(VisualElement.WidthRequestProperty, 42d),
                    CreateSetter(View.MarginProperty, new Thickness(5, 0, 0, 0)),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Start),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand)
                }
            });

            resources.Add("ImageFooterStyle", new Style(typeof(Image))
            {
                Setters =
                {
                    CreateSetter(VisualElement.HeightRequestProperty, 30d),
                    CreateSetter(VisualElement.WidthRequestProperty, 200d),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand)
                }
            });

            resources.Add("ScrollViewStyle", new Style(typeof(ScrollView))
            {
                Setters =
                {
                    CreateSetter(VisualElement.BackgroundColorProperty, Color.Transparent),
                    CreateSetter(ScrollView.OrientationProperty, ScrollOrientation.Vertical),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand)
                }
            });

            resources.Add("GridStyle", new Style(typeof(Grid))
            {
                Setters =
                {
                    CreateSetter(Grid.RowSpacingProperty, 0d),
                    CreateSetter(Grid.ColumnSpacingProperty, 0d),
                    CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand)
                }
            });

            var frameBorderColor = ForPlatforms(Color.FromHex("#DFDEDE"), Color.FromHex("#E1E1E1"));
            resources.Add("FrameBorderColor", frameBorderColor);

            resources.Add("FrameBorder", new Style(typeof(Frame))
            {
                Setters =
                {
                    CreateSetter(VisualElement.BackgroundColorProperty, (Color)frameBorderColor),
                    CreateSetter(Frame.CornerRadiusProperty, 5f),
                    CreateSetter(View.MarginProperty, new Thickness(3)),
                    CreateSetter(Frame.HasShadowProperty, false),
                    CreateSetter(Layout.PaddingProperty, new Thickness(1))
                }
            });

            resources.Add("ImageFrameStyle", new Style(typeof(Frame))
            {
                Setters =
                {
                    CreateSetter(Frame.CornerRadiusProperty, 20f),
                    CreateSetter(Frame.HasShadowProperty, false),
                    CreateSetter(Layout.IsClippedToBoundsProperty, true),
                    CreateSetter(Layout.PaddingProperty, new Thickness(0))
                }
            });

            Resources = resources;
        }

        /// <summary>
        /// Wraps a property and value pair so the Setters collections in InitializeComponent stay
        /// one line per setter.
        /// </summary>
        static Setter CreateSetter(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        /// <summary>
        /// Only iOS and Android get a listed value. Callers cast the result to double, string or
        /// Color when it goes into a Setter.
        /// </summary>
        static OnPlatform<T> ForPlatforms<T>(T iOSValue, T androidValue)
        {
            // Converting the result to T picks the entry for Device.RuntimePlatform; on any other
            // platform it yields default(T), such as 0, null or a default Color.
            var onPlatform = new OnPlatform<T>();
            onPlatform.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iOSValue });
            onPlatform.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidValue });
            return onPlatform;
        }

        #endregion
    }
}
