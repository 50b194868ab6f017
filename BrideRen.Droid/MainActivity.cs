/*
 * Hosts the shared Forms app in an Android activity. OnCreate initializes Essentials, the dialogs,
 * popups, Forms, maps and the barcode scanner, then loads App with an initializer that adds no
 * registrations. Permission results go to Essentials before the base handling. The back key goes
 * to the popup library, which falls back to the activity's default.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Prism;
using Prism.Ioc;
using Xamarin.Forms.Platform.Android;

namespace BrideRen.Droid
{
    /// <summary>
    /// Started by SplashActivity; starts the plug-ins and Forms, then shows the shared app.
    /// </summary>
    [Activity(Label = "BrideRen", Theme = "@style/MainTheme", MainLauncher = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Acr.UserDialogs.UserDialogs.Init(this);
            Rg.Plugins.Popup.Popup.Init(this);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            // Forms is initialized above before App is built, because App's pages need the
            // initialized platform.
            LoadApplication(new App(new AndroidInitializer()));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Passing the result to Essentials lets its pending permission requests complete;
            // without this call they would get no answer.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>An open popup takes the back key first.</summary>
        public override void OnBackPressed()
        {
            // base.OnBackPressed is handed over as the fallback, so the activity's default back
            // handling runs only when no popup takes the key.
            Rg.Plugins.Popup.Popup.SendBackPressed(base.OnBackPressed);
        }
    }

    /// <summary>
    /// An instance of this class goes into App's constructor in OnCreate, and platform-specific
    /// services would be registered here.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        /// <summary>The app registers its own types; Android adds none.</summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
