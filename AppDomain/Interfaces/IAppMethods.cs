/*
 * Declares platform actions for closing or killing the app and playing audio.
 */
namespace AppDomain.Interfaces
{
    public interface IAppMethods
    {
        void CloseApp();
        void KillApp();
        void PlayAudioFile(string fileName);
    }
}
