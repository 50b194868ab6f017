/*
 * Resolves a file name to a path inside the app's Personal special folder, and is registered with
 * the Forms dependency service.
 */
using AppDomain.Interfaces;
using System;
using System.IO;
using BrideRen.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(FileHelper))]
namespace BrideRen.Droid.Helpers
{
    public class FileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            // Path.Combine returns filename unchanged when filename is an absolute path.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename);
        }
    }
}
