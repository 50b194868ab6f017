using System;
using System.IO;
using AndroidHost;

namespace BrideRen.Tests
{
    /// <summary>The app started as Android starts it, on a new device, against a fresh loyalty server stand-in.</summary>
    public abstract class OnPhone : IDisposable
    {
        protected const string Email = "ann.byrne@example.com";
        protected const string Password = "Loyalty2024";
        readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "brideren-tests", Guid.NewGuid().ToString("N"));
        protected readonly Phone Phone;

        protected OnPhone()
        {
            Phone = Phone.StartAsync(_dataFolder).GetAwaiter().GetResult();
        }

        protected LoyaltyApi.Member Held => Phone.Server.State.FindByEmail(Email);

        /// <summary>Logs the seeded member in from the intro screen, as a user does; the app then shows Home.</summary>
        protected void LogIn()
        {
            Phone.Tap("Log in");
            Phone.Type("Email", Email);
            Phone.Type("Password", Password);
            Phone.Tap("Log in");
        }

        public void Dispose()
        {
            Phone.DisposeAsync().AsTask().GetAwaiter().GetResult();
            try { Directory.Delete(_dataFolder, true); } catch (IOException) { }
        }
    }
}
