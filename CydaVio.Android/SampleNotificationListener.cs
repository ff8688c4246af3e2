using System;
using Android.App;
using Android.Content;
using Android.Util;
using CydaVio.Droid;
using WindowsAzure.Messaging.NotificationHubs;

namespace CydaVio.Droid
{
    /// <summary>
    /// Observador of notifications raised by the messaging received by Firebase.
    /// </summary>
    public class SampleNotificationListener :
        Java.Lang.Object,
        INotificationListener
    {
        /// <summary>
        /// Raises the push notification received event.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="message">Message.</param>
        public void OnPushNotificationReceived(Context context, INotificationMessage message)
        {
            // Aquí sí que se recibe la notificación push

            Intent resultIntent = new Intent(context, typeof(MainActivity));
            // ClearTop brings back a running MainActivity by closing the activities above it.
            resultIntent.AddFlags(ActivityFlags.ClearTop);
            // OneShot lets this pending intent fire only once; tapping the notification also
            // dismisses it through SetAutoCancel.
            PendingIntent resultPendingIntent = PendingIntent.GetActivity(
                context, 0, resultIntent, PendingIntentFlags.OneShot);

            Notification.Builder builder = new Notification.Builder(context, MainActivity.CHANNEL_ID)
            .SetContentTitle(message.Title)
            .SetSmallIcon(Resource.Drawable.ic_launcher)
            .SetContentText(message.Body)
            .SetAutoCancel(true)
            .SetShowWhen(false)
            .SetContentIntent(resultPendingIntent);

            NotificationManager notificationManager =
                NotificationManager.FromContext(context);
            // The fixed id 0 makes each new push replace the notification still shown instead of
            // adding another.
            notificationManager.Notify(0, builder.Build());
        }
    }
}
