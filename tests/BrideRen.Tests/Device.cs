using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrideRen.Tests
{
    /// <summary>A fresh app data folder (the device's Personal folder) and the network on, for each test class.</summary>
    public abstract class OnNewDevice : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "brideren-tests", Guid.NewGuid().ToString("N"));

        protected OnNewDevice()
        {
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataFolder);
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
        }

        public virtual void Dispose()
        {
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
