/*
 * Foreground service that shared code reaches through DependencyService as IMiServicio. Start and
 * Stop send intents for this same class. Android then calls OnStartCommand, which builds an
 * ongoing notification on MainActivity's channel and promotes the service to the foreground with
 * it.
 */
using Android.App;
using Android.Content;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(CydaVio.Droid.MiServicio))]
namespace CydaVio.Droid
{
    [Service]
    public class MiServicio : Service, IMiServicio
    {
        const int NOTIFICATION_ID = 1;

        public void Start()
        {
            Application.Context.StartForegroundService(new Intent(Application.Context, typeof(MiServicio)));
        }

        public void Stop()
        {
            Application.Context.StopService(new Intent(Application.Context, typeof(MiServicio)));
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var notificacion = new Notification.Builder(this, MainActivity.CHANNEL_ID)
                .SetContentTitle("CydaVio")
                .SetContentText("Conectado al carril")
                .SetSmallIcon(Resource.Drawable.ic_launcher)
                .SetOngoing(true)
                .Build();
            StartForeground(NOTIFICATION_ID, notificacion);
            // Sticky asks Android to recreate the service after it is killed, possibly with a null
            // intent.
            return StartCommandResult.Sticky;
        }
    }
}
