/*
 * Maps a file name to a path in local storage.
 */
namespace AppDomain.Interfaces
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
