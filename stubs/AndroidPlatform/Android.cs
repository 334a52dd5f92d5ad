/*
 * Stand-in for the parts of Mono.Android the head calls. Activities, intents, bundles,
 * notifications and permissions keep their state in memory; the host program (stubs/AndroidHost)
 * plays the user's and the system's part through the public members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string Camera = "android.permission.CAMERA";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { O = 26, Tiramisu = 33, UpsideDownCake = 34 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at API 34, where a device reports its own level, so version checks always see
            /// this newest level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.UpsideDownCake;
        }
    }

    public class Bundle
    {
        /// <summary>
        /// Holds only strings, where Android's Bundle takes many value types.
        /// </summary>
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public bool ContainsKey(string key) => values.ContainsKey(key);
        public string GetString(string key) => values.TryGetValue(key, out var value) ? value : null;
        public void PutString(string key, string value) => values[key] = value;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
}

namespace Android.Content
{
    using Android.OS;

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, SingleTop = 0x20000000 }

    public class Context
    {
        public const string NotificationService = "notification";

        /// <summary>
        /// Only the notification service is known here; any other name gives null, where Android
        /// returns the matching system service.
        /// </summary>
        public virtual object GetSystemService(string name) =>
            name == NotificationService ? Android.App.NotificationManager.Instance : null;
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action, string data) { Action = action; Data = data; }

        public Type Component { get; }
        public string Action { get; }
        public string Data { get; }
        public Bundle Extras { get; private set; }

        /// <summary>A running activity of the intent's type always gets it (see PendingIntent.Send).</summary>
        public Intent SetFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new Bundle()).PutString(name, value);
            return this;
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Service.Notification;
    using Android.Views;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Application : Context
    {
        /// <summary>The running activity, or a plain context before one starts.</summary>
        public static Context Context { get; internal set; } = new Context();
    }

    public class Service : Context { }

    public class Activity : Context
    {
        readonly HashSet<string> granted = new HashSet<string>();
        readonly Android.Widget.FrameLayout content = new Android.Widget.FrameLayout();

        public Activity() { content.AddView(new View()); }

        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();

        /// <summary>Permissions asked for and not yet answered, with their request code.</summary>
        public List<(string[] Permissions, int RequestCode)> PendingPermissionRequests { get; } = new List<(string[], int)>();

        public View FindViewById(int id) => id == Android.Resource.Id.Content ? content : null;

        public Permission CheckSelfPermission(string permission) =>
            granted.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>
        /// Every request waits for the host's answer, even one for permissions already granted,
        /// which Android answers at once without a dialog.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            PendingPermissionRequests.Add((permissions, requestCode));

        /// <summary>The user's answer to the oldest pending request, as Android's dialog gives it.</summary>
        public void AnswerPermissionRequest(bool allow)
        {
            var (permissions, requestCode) = PendingPermissionRequests[0];
            PendingPermissionRequests.RemoveAt(0);
            if (allow) granted.UnionWith(permissions);
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(CheckSelfPermission).ToArray());
        }

        /// <summary>Starts the activity as the launcher does: OnCreate, then OnStart.</summary>
        public void Launch(Intent intent)
        {
            Intent = intent;
            Application.Context = this;
            OnCreate(null);
            OnStart();
        }

        /// <summary>Leaves the activity as the user does when closing the app: OnStop.</summary>
        public void Stop() => OnStop();

        internal void DeliverNewIntent(Intent intent) => OnNewIntent(intent);

        /// <summary>An intent for another app: the host has one viewer, which shows what it opens.</summary>
        public void StartActivity(Intent intent) => Console.WriteLine($"[viewer] opened {intent.Data}");

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        /// <summary>
        /// Replaces Intent, unlike Android, where the activity's intent stays the launch intent
        /// unless SetIntent is called.
        /// </summary>
        protected virtual void OnNewIntent(Intent intent) { Intent = intent; }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
    }

    public class Notification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public int SmallIcon { get; set; }
        public bool AutoCancel { get; set; }
        public PendingIntent ContentIntent { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public class PendingIntent
    {
        readonly Intent intent;
        PendingIntent(Intent intent) { this.intent = intent; }

        /// <summary>
        /// The request code and flags are ignored, where Android uses the request code to tell
        /// pending intents apart and UpdateCurrent to refresh their extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        /// <summary>A single-top activity already running gets the intent through OnNewIntent.</summary>
        public void Send()
        {
            if (Application.Context is Activity activity && activity.GetType() == intent.Component)
                activity.DeliverNewIntent(intent);
            else
                ((Activity)Activator.CreateInstance(intent.Component)).Launch(intent);
        }
    }

    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        readonly List<StatusBarNotification> active = new List<StatusBarNotification>();

        /// <summary>
        /// Channels are not kept: the constructor drops its arguments and this does nothing,
        /// whereas Android registers the channel.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }

        public void Notify(int id, Notification notification)
        {
            active.RemoveAll(n => n.Id == id);
            active.Add(new StatusBarNotification(id, notification));
        }

        public StatusBarNotification[] GetActiveNotifications() => active.ToArray();

        public void CancelAll() => active.Clear();

        /// <summary>The user taps a shown notification: it is dismissed if auto-cancel, then its intent is sent.</summary>
        public void Tap(StatusBarNotification shown)
        {
            if (shown.Notification.AutoCancel) active.Remove(shown);
            shown.Notification.ContentIntent?.Send();
        }
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification
    {
        public StatusBarNotification(int id, Android.App.Notification notification) { Id = id; Notification = notification; }
        public int Id { get; }
        public Android.App.Notification Notification { get; }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string message)
        {
            Console.Error.WriteLine($"D/{tag}: {message}");
            // Returns 0, where Android returns the number of bytes written.
            return 0;
        }
    }
}

namespace Android.Graphics
{
    public class Rect
    {
        public int Top;
        public int Bottom;
    }
}

namespace Android.Views
{
    public enum SoftInput { AdjustPan = 0x20 }

    public class Window
    {
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public class ViewTreeObserver
    {
        /// <summary>No keyboard shows on the host, so the layout never changes.</summary>
        public event EventHandler GlobalLayout { add { } remove { } }
    }

    public class ViewGroup : View
    {
        public class LayoutParams
        {
            public int Height { get; set; } = -1;
        }
    }

    /// <summary>A view filling a fixed screen, all of it visible.</summary>
    public class View
    {
        public const int ScreenHeight = 1920;

        readonly List<View> children = new List<View>();

        public View RootView => this;
        public int Height => ScreenHeight;
        public ViewGroup.LayoutParams LayoutParameters { get; } = new Android.Widget.FrameLayout.LayoutParams();
        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public void AddView(View child) => children.Add(child);
        public View GetChildAt(int index) => children[index];
        public void RequestLayout() { }

        public void GetWindowVisibleDisplayFrame(Android.Graphics.Rect outRect)
        {
            outRect.Top = 0;
            outRect.Bottom = ScreenHeight;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class FrameLayout : Android.Views.ViewGroup
    {
        public new class LayoutParams : Android.Views.ViewGroup.LayoutParams { }
    }

    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Console.WriteLine($"[toast] {text}");
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}

namespace Android.OS
{
    /// <summary>Shared storage lies under the host's data folder.</summary>
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = System.IO.Path.Combine(Xamarin.Forms.HeadlessPlatform.DataDirectory, "storage", type);
            // Creates the folder, which Android's call does not do.
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
