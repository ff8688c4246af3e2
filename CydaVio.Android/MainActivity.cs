/*
 * Starts the app as the launcher activity: it initialises Xamarin.Forms, creates the notification
 * channel, attaches a push listener to the notification hub, starts the hub and then loads the
 * shared App.
 */
using Android.App;
using Android.OS;
using WindowsAzure.Messaging.NotificationHubs;

namespace CydaVio.Droid
{
    [Activity(Label = "CydaVio", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public const string CHANNEL_ID = "CydaVio";
        public const string NOTIFICATION_HUB_NAME = "CydaVio";
        public const string LISTEN_CONNECTION_STRING = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // The channel must exist before MiServicio builds its notification with CHANNEL_ID,
            // since Android does not show notifications posted to a channel that was never
            // created.
            NotificationManager.FromContext(this).CreateNotificationChannel(
                new NotificationChannel(CHANNEL_ID, "CydaVio", NotificationImportance.Default));
            NotificationHub.SetListener(new SampleNotificationListener());
            NotificationHub.Start(Application, NOTIFICATION_HUB_NAME, LISTEN_CONNECTION_STRING);
            LoadApplication(new App());
        }
    }
}
