// Stand-in of the Azure Notification Hubs binding: Entregar delivers a push to the registered listener
// once the hub is started; the key is not checked.
using Android.App;
using Android.Content;

namespace WindowsAzure.Messaging.NotificationHubs
{
    public interface INotificationMessage
    {
        string Title { get; }

        string Body { get; }
    }

    public interface INotificationListener
    {
        void OnPushNotificationReceived(Context context, INotificationMessage message);
    }

    public static class NotificationHub
    {
        static INotificationListener escucha;
        static Context contexto;

        public static void SetListener(INotificationListener listener)
        {
            escucha = listener;
        }

        public static void Start(Application application, string hubName, string connectionString)
        {
            contexto = application;
        }

        public static void Entregar(string titulo, string cuerpo)
        {
            if (contexto != null)
            {
                escucha?.OnPushNotificationReceived(contexto, new Mensaje { Title = titulo, Body = cuerpo });
            }
        }

        class Mensaje : INotificationMessage
        {
            public string Title { get; set; }

            public string Body { get; set; }
        }
    }
}
