using Android.App;
using Android.Content.Res;
using Android.Media;
using AppDomain.Interfaces;
using System;
using BrideRen.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidMethods))]
namespace BrideRen.Droid.Helpers
{
    public class AndroidMethods : IAppMethods
    {
        public void CloseApp()
        {
            // Needs Forms.Context to be an Activity; if it is not, the cast throws.
            // Finishes this activity and every activity below it in the task. The process itself
            // may go on running.
            ((Activity)Xamarin.Forms.Forms.Context).FinishAffinity();
        }

        public void KillApp()
        {
            // Ends the process at once, with no lifecycle callbacks.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        public void PlayAudioFile(string fileName)
        {
            try
            {
                MediaPlayer player = new MediaPlayer();
                // fileName is a path relative to the assets folder. OpenFd needs the asset to be
                // stored uncompressed.
                AssetFileDescriptor fd = Android.App.Application.Context.Assets.OpenFd(fileName);

                player.Prepared += (s, e) =>
                {
                    player.Start();
                };
                player.Completion += (s, e) => player.Release();
                player.SetDataSource(fd.FileDescriptor, fd.StartOffset, fd.Length);
                // The player holds its own copy of the descriptor once the source is set.
                fd.Close();
                // A synchronous Prepare raises Prepared before it returns, which starts playback;
                // the player is released when the sound has played.
                player.Prepare();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
    }
}
