// Stand-in for Mono.Android's runtime, OS, content, utility and app types: the members the Android project
// calls, on one stand-in device. Application.Start sets the device up (its data folder, its UI thread);
// activities started with StartActivity run their lifecycle on the UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Rewrites the library resource ids of an app; an app with no Android libraries has none.</summary>
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public sealed class Message : Java.Lang.Object
    {
    }

    public static class Process
    {
        /// <summary>Set once the app killed its own process; its activities end, the host process goes on.</summary>
        public static bool Killed { get; internal set; }

        public static int MyPid() => Environment.ProcessId;

        public static void KillProcess(int pid)
        {
            if (pid != MyPid()) return;
            Killed = true;
            foreach (var activity in Android.App.Application.Activities) activity.Finish();
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public abstract Resources Resources { get; }
        public abstract AssetManager Assets { get; }
        public abstract void StartActivity(Intent intent);
    }

    public class ContextWrapper : Context
    {
        Context _base;

        public ContextWrapper(Context @base) { _base = @base; }

        public Context BaseContext => _base;
        public override Resources Resources => _base.Resources;
        public override AssetManager Assets => _base.Assets;
        public override void StartActivity(Intent intent) => _base.StartActivity(intent);

        internal void AttachBaseContext(Context @base) => _base = @base;
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        /// <summary>The activity class the intent starts.</summary>
        public Type ComponentType { get; }
    }
}

namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
        internal Resources(DisplayMetrics metrics) { DisplayMetrics = metrics; }

        public DisplayMetrics DisplayMetrics { get; }
    }

    /// <summary>The app's assets: the files of a folder.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        readonly string _root;

        internal AssetManager(string root) { _root = root; }

        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = Path.Combine(_root, fileName);
            if (!File.Exists(path)) throw new FileNotFoundException(fileName, path);
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), 0, new FileInfo(path).Length);
        }
    }

    public sealed class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(Java.IO.FileDescriptor fd, long startOffset, long length)
        {
            FileDescriptor = fd; StartOffset = startOffset; Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
        public long StartOffset { get; }
        public long Length { get; }

        /// <summary>The stand-in's descriptor is a path and holds no handle to close.</summary>
        public void Close() { }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Util
{
    public sealed class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
            => unit == ComplexUnitType.Dip ? value * metrics.Density : value;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    /// <summary>The installed app on the stand-in device: its data folder, assets, screen and activities.</summary>
    public class Application : ContextWrapper
    {
        static Application _current;
        readonly Resources _resources;
        readonly AssetManager _assets;
        internal readonly List<Activity> Task = new List<Activity>();

        Application(string dataDirectory, string assetsDirectory) : base(null)
        {
            DataDirectory = dataDirectory;
            _assets = new AssetManager(assetsDirectory);
            _resources = new Resources(new DisplayMetrics { Density = 3, WidthPixels = 1080, HeightPixels = 1920 });
        }

        /// <summary>The application context.</summary>
        public static Context Context => _current;

        /// <summary>The activities of the app's task, the one on screen last.</summary>
        public static IReadOnlyList<Activity> Activities => _current?.Task.ToArray() ?? new Activity[0];

        /// <summary>The app's files folder (Android's Personal folder).</summary>
        public string DataDirectory { get; }

        public override Resources Resources => _resources;
        public override AssetManager Assets => _assets;

        /// <summary>
        /// Sets the device up for the app: its data folder (default: a folder under the user's local app data),
        /// made the Personal folder of this process, its assets folder (default: Assets beside the app) and
        /// its UI thread.
        /// </summary>
        public static Application Start(string dataDirectory = null, string assetsDirectory = null)
        {
            var name = Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
            dataDirectory ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-device", name, "files");
            assetsDirectory ??= Path.Combine(AppContext.BaseDirectory, "Assets");
            Directory.CreateDirectory(dataDirectory);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", dataDirectory);
            UiThread.Start();
            Xamarin.Forms.Platform.Android.Screen.Reset();
            Process.Killed = false;
            return _current = new Application(dataDirectory, assetsDirectory);
        }

        /// <summary>Creates the intent's activity on the UI thread and runs OnCreate then OnResume.</summary>
        public override void StartActivity(Intent intent) => UiThread.Post(() =>
        {
            var below = Task.LastOrDefault();
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.AttachBaseContext(this);
            Task.Add(activity);
            activity.Create(null);
            activity.Resume();
            if (below != null && below.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                below.Finish();
        });
    }

    public class Activity : ContextThemeWrapper
    {
        public Activity() : base(null) { }

        public Window Window { get; } = new Window();

        public bool IsFinishing { get; private set; }

        /// <summary>The layout resource id last set as content.</summary>
        public int ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        public virtual void SetContentView(int layoutResID) => ContentView = layoutResID;

        /// <summary>The back key.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>Finishes this activity and those below it in the task.</summary>
        public void FinishAffinity()
        {
            var task = ((Application)Application.Context).Task;
            var index = task.IndexOf(this);
            foreach (var activity in task.Take(index + 1).ToList())
                activity.Finish();
            Finish();
        }

        internal void Finish()
        {
            IsFinishing = true;
            ((Application)Application.Context).Task.Remove(this);
        }

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void Resume() => OnResume();
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
