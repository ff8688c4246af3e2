// Stand-in of Xamarin.Forms.Xaml: the attributes the pages carry and the loader that builds a page from its XAML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
        }
    }

    public static class Extensions
    {
        const BindingFlags Miembros = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void LoadFromXaml(this Element raiz, string xaml)
        {
            var elementos = new List<KeyValuePair<Element, XElement>>();
            Construir(raiz, XDocument.Parse(xaml).Root, elementos);
            foreach (var par in elementos)
            {
                var nombre = par.Value.Attributes().FirstOrDefault(a => a.Name.LocalName == "Name" && a.Name.Namespace != XNamespace.None);
                if (nombre != null)
                {
                    par.Key.Nombre = nombre.Value;
                    Miembro(raiz, t => t.GetField(nombre.Value, Miembros))?.SetValue(raiz, par.Key);
                }
            }
            foreach (var par in elementos)
            {
                // Attached properties, whose names contain a dot, are skipped here, whereas
                // Xamarin.Forms applies them.
                foreach (var atributo in par.Value.Attributes().Where(a => a.Name.Namespace == XNamespace.None && !a.Name.LocalName.Contains(".")))
                {
                    Aplicar(raiz, par.Key, atributo.Name.LocalName, atributo.Value);
                }
            }
        }

        static T Miembro<T>(Element raiz, Func<Type, T> buscar) where T : MemberInfo
        {
            for (var tipo = raiz.GetType(); tipo != null; tipo = tipo.BaseType)
            {
                var miembro = buscar(tipo);
                if (miembro != null)
                {
                    return miembro;
                }
            }
            return null;
        }

        static void Construir(Element elemento, XElement xml, List<KeyValuePair<Element, XElement>> elementos)
        {
            elementos.Add(new KeyValuePair<Element, XElement>(elemento, xml));
            foreach (var hijo in xml.Elements())
            {
                var partes = hijo.Name.LocalName.Split('.');
                if (partes.Length == 2)
                {
                    // Property elements other than Content and Children are skipped whole.
                    if (partes[1] == "Content" || partes[1] == "Children")
                    {
                        foreach (var nieto in hijo.Elements())
                        {
                            Agregar(elemento, nieto, elementos);
                        }
                    }
                    continue;
                }
                Agregar(elemento, hijo, elementos);
            }
        }

        static void Agregar(Element padre, XElement xml, List<KeyValuePair<Element, XElement>> elementos)
        {
            // Only view types in the Xamarin.Forms namespace of this assembly resolve. Custom
            // controls or other XML namespaces throw here.
            var tipo = typeof(Element).Assembly.GetType("Xamarin.Forms." + xml.Name.LocalName);
            if (tipo == null || !typeof(View).IsAssignableFrom(tipo))
            {
                throw new InvalidOperationException("Elemento XAML desconocido: " + xml.Name.LocalName);
            }
            var vista = (View)Activator.CreateInstance(tipo);
            switch (padre)
            {
                case Layout layout:
                    layout.Children.Add(vista);
                    break;
                case ScrollView scroll:
                    scroll.Content = vista;
                    break;
                case ContentPage pagina:
                    pagina.Content = vista;
                    break;
                default:
                    throw new InvalidOperationException(padre.GetType().Name + " no admite " + xml.Name.LocalName);
            }
            Construir(vista, xml, elementos);
        }

        static void Aplicar(Element raiz, Element elemento, string nombre, string valor)
        {
            var evento = elemento.GetType().GetEvent(nombre);
            if (evento != null)
            {
                var metodo = Miembro(raiz, t => t.GetMethod(valor, Miembros));
                if (metodo == null)
                {
                    throw new InvalidOperationException("Falta el manejador " + valor + " de " + nombre);
                }
                evento.AddEventHandler(elemento, Delegate.CreateDelegate(evento.EventHandlerType, raiz, metodo));
                return;
            }
            var propiedad = elemento.GetType().GetProperty(nombre);
            // Color attributes are skipped, so colours written in XAML never reach the element,
            // while Xamarin.Forms converts them.
            if (propiedad == null || !propiedad.CanWrite || propiedad.PropertyType == typeof(Color))
            {
                return;
            }
            if (valor.StartsWith("{"))
            {
                var partes = valor.Trim('{', '}').Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                // Only a bare "{Binding Path}" is handled. Other markup extensions and bindings
                // with named arguments such as Path= are silently ignored, unlike in
                // Xamarin.Forms.
                if (partes[0] != "Binding" || partes.Length < 2 || partes[1].Contains("="))
                {
                    return;
                }
                if (propiedad.PropertyType == typeof(BindingBase))
                {
                    propiedad.SetValue(elemento, new Binding(partes[1].Trim()));
                }
                else
                {
                    elemento.Enlaces.Add(new KeyValuePair<PropertyInfo, string>(propiedad, partes[1].Trim()));
                }
                return;
            }
            propiedad.SetValue(elemento, Convertir(propiedad.PropertyType, valor));
        }

        static object Convertir(Type tipo, string valor)
        {
            if (tipo == typeof(ImageSource))
            {
                return (ImageSource)valor;
            }
            if (tipo == typeof(WebViewSource))
            {
                return (WebViewSource)valor;
            }
            if (tipo.IsEnum)
            {
                return Enum.Parse(tipo, valor, true);
            }
            return Convert.ChangeType(valor, tipo, CultureInfo.InvariantCulture);
        }
    }
}
