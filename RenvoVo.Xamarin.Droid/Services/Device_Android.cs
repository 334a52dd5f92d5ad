/*
 * IDevice for Android: files the app downloads go to the shared Downloads folder.
 */
using RenvoVo.Xamarin.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(RenvoVo.Xamarin.Droid.Services.Device_Android))]
namespace RenvoVo.Xamarin.Droid.Services
{
    public class Device_Android : IDevice
    {
        public string GetDownloadPath() =>
            Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
    }
}
