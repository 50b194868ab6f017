using System;
using Xamarin.Essentials;

namespace AppDomain.Interfaces
{
    /// <summary>
    /// Tracking permission; the result of a request arrives through the callback.
    /// </summary>
    public interface IAppTrackingTransparencyPermission
    {
        /// <summary>
        /// Checks the status of permission to track.
        /// </summary>
        /// <returns>The permission status.</returns>
        System.Threading.Tasks.Task<PermissionStatus> CheckStatusAsync();

        /// <summary>
        /// Requests permission to track.
        /// If permissions have previously been asked and denied, you will not be able to re-prompt the user.
        /// This method will still return <see cref="PermissionStatus.Denied"/>.
        /// </summary>
        /// <returns><see cref="PermissionStatus.Granted"/> if the request is allowed (or already granted), otherwise <see cref="PermissionStatus.Denied"/>.</returns>
        void RequestAsync(Action<PermissionStatus> completion);
    }
}
