// Stand-in of Mono.Android: the members that CydaVio's Android head calls. It launches an activity,
// runs services in this process and writes each posted notification to standard output.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IBinder
    {
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Tipo = type;
        }

        internal Type Tipo { get; }

        /// <summary>
        /// The flags argument is ignored and the intent is returned unchanged; in Mono.Android,
        /// AddFlags adds the flags to the intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }
    }

    public class Context : Java.Lang.Object
    {
        static readonly Dictionary<Type, Service> servicios = new Dictionary<Type, Service>();

        /// <summary>
        /// This runs in this process and on the caller's thread, while Android starts the service
        /// through the system. One instance is kept per type, and OnStartCommand runs at once with
        /// flags 0 and startId always 1, whereas Android raises startId on each start.
        /// </summary>
        public void StartForegroundService(Intent service)
        {
            lock (servicios)
            {
                if (!servicios.TryGetValue(service.Tipo, out var servicio))
                {
                    servicio = servicios[service.Tipo] = (Service)Activator.CreateInstance(service.Tipo);
                    Console.WriteLine("service started: " + service.Tipo.Name);
                }
                servicio.OnStartCommand(service, 0, 1);
            }
        }

        /// <summary>
        /// The entry is dropped without calling OnDestroy, which Android calls when it stops a
        /// service.
        /// </summary>
        public void StopService(Intent name)
        {
            lock (servicios)
            {
                if (servicios.Remove(name.Tipo))
                {
                    Console.WriteLine("service stopped: " + name.Tipo.Name);
                }
            }
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public Application Application { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public static Activity Lanzar(Type tipo)
        {
            var aplicacion = new Application();
            Application.Context = aplicacion;
            var actividad = (Activity)Activator.CreateInstance(tipo);
            actividad.Application = aplicacion;
            actividad.OnCreate(null);
            return actividad;
        }
    }

    public enum StartCommandFlags
    {
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1
    }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        /// <summary>
        /// This only posts the notification through Notify and does not make the service a
        /// foreground service.
        /// </summary>
        public void StartForeground(int id, Notification notification)
        {
            NotificationManager.FromContext(this).Notify(id, notification);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public class PendingIntent
    {
        internal Intent Intent;

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The request code and flags are ignored.
            return new PendingIntent { Intent = intent };
        }
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public class NotificationChannel
    {
        /// <summary>
        /// The name and importance are not kept.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class Notification
    {
        internal string Canal;
        string titulo, texto;
        PendingIntent intencion;

        public class Builder
        {
            readonly Notification notificacion = new Notification();

            public Builder(Context context, string channelId)
            {
                notificacion.Canal = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                notificacion.titulo = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notificacion.texto = text;
                return this;
            }

            /// <summary>
            /// The icon is ignored here, whereas Android rejects a notification that has no valid
            /// small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                return this;
            }

            public Builder SetShowWhen(bool show)
            {
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notificacion.intencion = intent;
                return this;
            }

            public Notification Build()
            {
                return notificacion;
            }
        }

        public override string ToString()
        {
            return titulo + ": " + texto + (intencion == null ? "" : " -> " + intencion.Intent.Tipo.Name);
        }
    }

    public class NotificationManager
    {
        static readonly HashSet<string> canales = new HashSet<string>();

        public static NotificationManager FromContext(Context context)
        {
            return new NotificationManager();
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (canales)
            {
                canales.Add(channel.Id);
            }
        }

        public void Notify(int id, Notification notification)
        {
            lock (canales)
            {
                if (canales.Contains(notification.Canal))
                {
                    Console.WriteLine("notification " + id + ": " + notification);
                }
            }
        }
    }
}
