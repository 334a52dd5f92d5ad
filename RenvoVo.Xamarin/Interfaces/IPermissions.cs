/*
 * Platform services the shared app asks for through DependencyService: runtime permissions, the
 * download folder, and saving a file (one form for Windows, one for the other platforms).
 */
using System.IO;
using System.Threading.Tasks;

namespace RenvoVo.Xamarin.Interfaces
{
    public interface IPermissions
    {
        Task<bool> RequestPermissionStorage();
        Task<bool> RequestPermissionCamera();
    }

    public interface IDevice
    {
        string GetDownloadPath();
    }

    public interface ISave
    {
        void Save(string fileName, string contentType, MemoryStream stream);
    }

    public interface ISaveWindowsPhone
    {
        void Save(string fileName, string contentType, MemoryStream stream);
    }
}
