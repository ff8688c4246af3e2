// Stand-in of Xamarin.Forms: the element tree, bindings, pages, navigation and the application.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class BindableObject : INotifyPropertyChanged
    {
        object bindingContext;
        internal readonly List<KeyValuePair<PropertyInfo, string>> Enlaces = new List<KeyValuePair<PropertyInfo, string>>();

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get { return bindingContext; }
            set
            {
                bindingContext = value;
                foreach (var enlace in Enlaces)
                {
                    // Bound values are copied once, when the context is set. A later
                    // PropertyChanged on the source does not refresh them, unlike in
                    // Xamarin.Forms.
                    enlace.Key.SetValue(this, value?.GetType().GetProperty(enlace.Value)?.GetValue(value));
                }
                foreach (var hijo in ((this as Element)?.Hijos ?? Enumerable.Empty<Element>()).ToList())
                {
                    hijo.BindingContext = value;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BindingContext)));
            }
        }
    }

    public class Element : BindableObject
    {
        internal string Nombre;

        internal virtual IEnumerable<Element> Hijos => Enumerable.Empty<Element>();
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;

        public Color BackgroundColor { get; set; }
    }

    public class View : VisualElement
    {
    }

    public struct Color
    {
        public static readonly Color White = new Color();
    }

    public abstract class BindingBase
    {
    }

    public class Binding : BindingBase
    {
        public Binding(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        internal string Mostrar(object item)
        {
            return item?.GetType().GetProperty(Path)?.GetValue(item)?.ToString();
        }
    }

    public class Page : VisualElement
    {
        public INavigation Navigation => Application.Current.Navegacion;

        /// <summary>
        /// This completes at once, while Xamarin.Forms completes the task when the user dismisses
        /// the alert.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Console.WriteLine("alert: " + title + ": " + message + " [" + cancel + "]");
            return Task.CompletedTask;
        }

        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }

        public bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }
    }

    public class ContentPage : Page
    {
        public View Content { get; set; }

        internal override IEnumerable<Element> Hijos => new Element[] { Content }.Where(c => c != null);
    }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }

        Task PushModalAsync(Page page);

        Task<Page> PopModalAsync();
    }

    class Navegacion : INavigation
    {
        readonly List<Page> pila = new List<Page>();

        public IReadOnlyList<Page> ModalStack => pila.ToList();

        public Task PushModalAsync(Page page)
        {
            pila.Add(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            var pagina = pila.Last();
            pila.Remove(pagina);
            return Task.FromResult(pagina);
        }
    }

    public class Application : Element
    {
        internal readonly INavigation Navegacion = new Navegacion();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public Page MainPage { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor)
        {
            Implementor = implementor;
        }

        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly List<Type> tipos = new List<Type>();
        static readonly Dictionary<Type, object> instancias = new Dictionary<Type, object>();

        internal static void Registrar(Assembly ensamblado)
        {
            tipos.AddRange(ensamblado.GetCustomAttributes<DependencyAttribute>().Select(d => d.Implementor));
        }

        public static T Get<T>() where T : class
        {
            var tipo = tipos.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
            if (tipo == null)
            {
                return null;
            }
            lock (instancias)
            {
                if (!instancias.ContainsKey(tipo))
                {
                    instancias[tipo] = Activator.CreateInstance(tipo);
                }
                return (T)instancias[tipo];
            }
        }
    }

    public static class Device
    {
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // The callback runs on a thread-pool thread, not on the main thread as in
            // Xamarin.Forms.
            Task.Run(async () =>
            {
                do
                {
                    await Task.Delay(interval);
                }
                while (callback());
            });
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            // The action runs synchronously on the caller's thread instead of being queued to the
            // main thread.
            action();
        }
    }
}
