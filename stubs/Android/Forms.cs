// Stand-in for the Android half of Xamarin.Forms.Platform.Android's start-up: Forms.Init gives Forms what the
// platform gives it (its services on the one UI thread, the device's screen, system resources) and registers
// the renderers and dependencies of the app's assemblies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// ExportRendererAttribute marks renderer classes for the registrar. Init loads the activity's
    /// and entry assembly's references found in the app folder before Registrar.RegisterAll, so the
    /// scan sees their attributes, and it gives Device its services, screen metrics and idiom
    /// first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            // Forms finds [assembly: Dependency] and ExportRenderer in the loaded assemblies: load the app's.
            var loaded = new HashSet<string>();
            LoadWithReferences(activity.GetType().Assembly, loaded);
            if (Assembly.GetEntryAssembly() is Assembly entry) LoadWithReferences(entry, loaded);

            Device.PlatformServices = new PlatformServices();
            Device.Info = new ScreenInfo(activity.Resources.DisplayMetrics);
            // Always Phone here, whereas Xamarin.Forms picks Phone or Tablet from the screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        static void LoadWithReferences(Assembly assembly, HashSet<string> loaded)
        {
            if (!loaded.Add(assembly.GetName().Name)) return;
            foreach (var reference in assembly.GetReferencedAssemblies())
                if (File.Exists(Path.Combine(AppContext.BaseDirectory, reference.Name + ".dll")))
                    LoadWithReferences(Assembly.Load(reference), loaded);
        }

        sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !UiThread.IsCurrent;
            /// <summary>
            /// Always Light here; Xamarin.Forms reads the night mode of the activity's
            /// configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => UiThread.Post(action);
            public Ticker CreateTicker() => new UiTicker();
            public Assembly[] GetAssemblies() => System.AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
                => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            /// <summary>The device has no named system colours.</summary>
            public Color GetNamedColor(string name) => Color.Default;

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            /// <summary>Views are not measured on the stand-in device (it lays nothing out).</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

            /// <summary>
            /// Xamarin.Forms fetches the stream over HTTP; here it always throws.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
                => throw new NotSupportedException("The stand-in device has no network.");

            public IIsolatedStorageFile GetUserStoreForApplication()
                => throw new NotSupportedException("The stand-in device has no isolated storage.");

            /// <summary>
            /// Xamarin.Forms starts a view intent for the URI; here it always throws.
            /// </summary>
            public void OpenUriAction(Uri uri)
                => throw new NotSupportedException("The stand-in device has no app to open " + uri);

            public void QuitApplication() => ((Activity)Context).FinishAffinity();

            /// <summary>Calls back on the UI thread every interval while the callback returns true.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => UiThread.Post(() =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else timer.Dispose();
                }), null, interval, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>Animation frames: about 60 a second, on the UI thread.</summary>
        sealed class UiTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer() => _timer = new Timer(_ => UiThread.Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        sealed class ScreenInfo : DeviceInfo
        {
            readonly DisplayMetrics _metrics;

            public ScreenInfo(DisplayMetrics metrics)
            {
                _metrics = metrics;
                // Portrait stays fixed here, while Xamarin.Forms updates it as the device turns.
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);
            public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);
            public override double ScalingFactor => _metrics.Density;
        }

        /// <summary>The system's resources: the device adds none.</summary>
        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
