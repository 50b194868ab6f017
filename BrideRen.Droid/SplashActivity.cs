/*
 * Launcher activity that shows the splash layout, then starts MainActivity from a background task
 * a moment later. NoHistory drops it from the back stack once it is left, so Back from the main
 * screen does not return here.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using System.Threading.Tasks;

namespace BrideRen.Droid
{
    [Activity(Theme = "@style/MainTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The layout is set in OnResume, so it is set again each time the activity resumes.
            SetContentView(Resource.Layout.activity_splashscreen);
            new Task(async () =>
            {
                await SimulateStartupAsync();
            }).Start();
        }

        async Task SimulateStartupAsync()
        {
            await Task.Delay(1);
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
