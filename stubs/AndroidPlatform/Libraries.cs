/*
 * Stand-ins for the Android libraries the head calls: AndroidX notification builder, Firebase
 * messaging, Google Play services availability, Plugin.CurrentActivity, Plugin.Permissions,
 * Plugin.FirebasePushNotification. Called members only.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            /// <summary>
            /// The context and channel id are ignored, where the AndroidX builder keeps the channel
            /// id for the notification.
            /// </summary>
            public Builder(Context context, string channelId) { }

            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Notification Build() => notification;
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        public RemoteMessage(string messageId, IDictionary<string, string> data) { MessageId = messageId; Data = data; }

        public string MessageId { get; }
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    /// <summary>The host always has Play services.</summary>
    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int status) => false;
        public string GetErrorString(int status) => $"Google Play services error {status}";
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; private set; }
        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}

namespace Plugin.FirebasePushNotification
{
    using Firebase.Messaging;

    /// <summary>Hands a push message or a new token to the app's messaging service, as Firebase does.</summary>
    public static class FirebasePushNotificationManager
    {
        public static void Deliver(FirebaseMessagingService service, RemoteMessage message) => service.OnMessageReceived(message);
        public static void RefreshToken(FirebaseMessagingService service, string token) => service.OnNewToken(token);
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, Phone, Storage }
    public enum PermissionStatus { Denied, Granted }
}

namespace Plugin.Permissions
{
    using Plugin.CurrentActivity;
    using Plugin.Permissions.Abstractions;

    public abstract class BasePermission
    {
        protected BasePermission(string androidName) { AndroidName = androidName; }
        internal string AndroidName { get; }
    }

    public class PhonePermission : BasePermission { public PhonePermission() : base(Android.Manifest.Permission.ReadPhoneState) { } }
    public class StoragePermission : BasePermission { public StoragePermission() : base("android.permission.READ_EXTERNAL_STORAGE") { } }
    public class CameraPermission : BasePermission { public CameraPermission() : base(Android.Manifest.Permission.Camera) { } }

    /// <summary>Checks and requests go through the current activity; a request completes when the user answers it.</summary>
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        readonly Dictionary<int, TaskCompletionSource<PermissionStatus>> pending = new Dictionary<int, TaskCompletionSource<PermissionStatus>>();
        int nextCode = 100;

        static PermissionStatus StatusOf(string name) =>
            CrossCurrentActivity.Current.Activity.CheckSelfPermission(name) == Android.Content.PM.Permission.Granted
                ? PermissionStatus.Granted : PermissionStatus.Denied;

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new() =>
            Task.FromResult(StatusOf(new T().AndroidName));

        /// <summary>
        /// Always false here, where the plugin asks the current activity whether Android wants a
        /// rationale shown first.
        /// </summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            var source = new TaskCompletionSource<PermissionStatus>();
            pending[nextCode] = source;
            CrossCurrentActivity.Current.Activity.RequestPermissions(new[] { new T().AndroidName }, nextCode++);
            return source.Task;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (pending.Remove(requestCode, out var source))
                source.SetResult(grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted
                    ? PermissionStatus.Granted : PermissionStatus.Denied);
        }
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }
}
