/*
 * Shows a received push message as an Android notification on the default channel. Tapping it
 * reopens MainActivity with the message's data as intent extras, which ReadNotificationFromIntent
 * reads.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;

namespace RenvoVo.Xamarin.Droid.Services
{
    public class AndroidNotificationManager
    {
        /// <summary>
        /// The channel id is used both to create the channel and to build every notification, so
        /// both must use this same value.
        /// </summary>
        const string channelId = "default";
        const string channelName = "Notificaciones";

        bool channelInitialized;
        int notificationId;
        NotificationManager manager;

        public void ScheduleNotification(string title, string message, string messageId, IDictionary<string, string> data)
        {
            // manager is only assigned inside CreateNotificationChannel, so this first-call setup
            // has to run before manager.Notify further down.
            if (!channelInitialized)
            {
                CreateNotificationChannel();
            }

            var intent = new Intent(Application.Context, typeof(MainActivity));
            // SingleTop reuses a MainActivity already on top instead of starting a new one, and
            // ClearTop removes any activities above it.
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            // Each data entry becomes a string extra under the same key, for
            // ReadNotificationFromIntent to read back.
            foreach (var item in data)
            {
                intent.PutExtra(item.Key, item.Value);
            }

            // The counter is raised before use, so the first notification gets 1. The same number
            // is the request code and the notification id, so with UpdateCurrent the second
            // message's extras do not overwrite the first one's pending intent.
            notificationId++;
            var pendingIntent = PendingIntent.GetActivity(Application.Context, notificationId, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            // SetAutoCancel removes the notification once it is tapped.
            var notification = new NotificationCompat.Builder(Application.Context, channelId)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon(Resource.Mipmap.icon)
                .SetAutoCancel(true)
                .Build();

            manager.Notify(notificationId, notification);
        }

        void CreateNotificationChannel()
        {
            manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

            // Channels exist from API 26; earlier versions post without one.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                manager.CreateNotificationChannel(new NotificationChannel(channelId, channelName, NotificationImportance.Default));
            }

            // The flag is set below API 26 too, so the service lookup runs only once.
            channelInitialized = true;
        }
    }
}
