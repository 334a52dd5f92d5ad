/*
 * Stand-in for Xamarin.Essentials' Android build (see Xamarin.Essentials.csproj): Platform keeps
 * the activity the head starts, and Launcher hands a file to the viewer app through a VIEW intent.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request)
        {
            Platform.CurrentActivity.StartActivity(new Intent(Intent.ActionView, request.File.FullPath));
            return Task.CompletedTask;
        }
    }
}
