// Stand-in of the phone: launches the activity marked MainLauncher, prints the shown page as text
// and carries out the commands that a person's taps would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using WindowsAzure.Messaging.NotificationHubs;
using Xamarin.Forms;

namespace Phone
{
    /// <summary>
    /// Finds the launcher activity by reflection. It then applies commands such as tap, type, pick,
    /// check, select, back and push to the visible view matched by name or button text, and prints
    /// the top modal page, or else the main page, as one line per visible view. A back press the
    /// page does not handle pops a modal, or turns the phone off when no modal is open. A push is
    /// split at the first | into title and body.
    /// </summary>
    public class Telefono
    {
        public bool Apagado { get; private set; }

        public static Telefono Encender()
        {
            var lanzadora = Assembly.Load("CydaVio.Android").GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Activity.Lanzar(lanzadora);
            return new Telefono();
        }

        public static void Main()
        {
            var telefono = Encender();
            Console.Write(telefono.Pantalla());
            string linea;
            while (!telefono.Apagado && (linea = Console.ReadLine()) != null && linea.Trim() != "quit")
            {
                try
                {
                    Console.Write(telefono.Ejecutar(linea));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
        }

        public Page PaginaActual
        {
            get
            {
                var aplicacion = Xamarin.Forms.Application.Current;
                return aplicacion.MainPage.Navigation.ModalStack.LastOrDefault() ?? aplicacion.MainPage;
            }
        }

        public string Ejecutar(string comando)
        {
            var partes = comando.Trim().Split(new[] { ' ' }, 2);
            var resto = partes.Length > 1 ? partes[1] : "";
            var argumentos = resto.Split(new[] { ' ' }, 2);
            switch (partes[0])
            {
                case "tap":
                    var boton = Buscar<View>(v => (v is Button || v is ImageButton) && (v.Nombre == resto || Texto(v) == resto));
                    (boton as Button)?.SendClicked();
                    (boton as ImageButton)?.SendClicked();
                    break;
                case "type":
                    Buscar<Entry>(v => v.Nombre == argumentos[0]).Text = argumentos.Length > 1 ? argumentos[1] : "";
                    break;
                case "pick":
                    Buscar<Picker>(v => v.Nombre == argumentos[0]).SelectedIndex = int.Parse(argumentos[1]);
                    break;
                case "check":
                    var casilla = Buscar<CheckBox>(v => v.Nombre == resto);
                    casilla.IsChecked = !casilla.IsChecked;
                    break;
                case "select":
                    var lista = Buscar<ListView>(v => v.Nombre == argumentos[0]);
                    lista.SelectedItem = lista.ItemsSource.Cast<object>().ElementAt(int.Parse(argumentos[1]));
                    break;
                case "back":
                    var pagina = PaginaActual;
                    if (!pagina.SendBackButtonPressed())
                    {
                        if (pagina.Navigation.ModalStack.Count > 0)
                        {
                            pagina.Navigation.PopModalAsync();
                        }
                        else
                        {
                            Apagado = true;
                            return "";
                        }
                    }
                    break;
                case "push":
                    var mensaje = resto.Split(new[] { '|' }, 2);
                    NotificationHub.Entregar(mensaje[0], mensaje.Length > 1 ? mensaje[1] : "");
                    break;
                case "show":
                    break;
                default:
                    throw new ArgumentException("orden desconocida: " + partes[0]);
            }
            return Pantalla();
        }

        public string Pantalla()
        {
            var pagina = PaginaActual;
            var texto = new StringBuilder("== " + pagina.GetType().Name + "\n");
            foreach (var vista in Visibles(pagina))
            {
                var nombre = vista.Nombre == null ? "" : " " + vista.Nombre;
                switch (vista)
                {
                    case Label label:
                        texto.AppendLine("label" + nombre + ": " + label.Text);
                        break;
                    case Button _:
                    case ImageButton _:
                        texto.AppendLine("button" + nombre + ": [" + Texto(vista) + "]");
                        break;
                    case Entry entry:
                        texto.AppendLine("entry" + nombre + ": " + entry.Text);
                        break;
                    case CheckBox check:
                        texto.AppendLine("check" + nombre + ": " + (check.IsChecked ? "[x]" : "[ ]"));
                        break;
                    case Picker picker:
                        var mostrar = (Func<object, string>)(i => (picker.ItemDisplayBinding as Binding)?.Mostrar(i) ?? i?.ToString());
                        texto.AppendLine("picker" + nombre + ": " + picker.Title + " | " + Elementos(picker.Lista, mostrar) + " | selected: " + mostrar(picker.SelectedItem));
                        break;
                    case ListView list:
                        texto.AppendLine("list" + nombre + ": " + Elementos(list.ItemsSource, i => i.ToString()) + " | selected: " + list.SelectedItem);
                        break;
                    case WebView web:
                        texto.AppendLine("web: " + web.Source);
                        break;
                    case Image image:
                        texto.AppendLine("image: " + image.Source);
                        break;
                }
            }
            return texto.ToString();
        }

        static string Texto(Element vista)
        {
            return (vista as Button)?.Text ?? (vista as ImageButton)?.Source?.ToString();
        }

        static string Elementos(IEnumerable elementos, Func<object, string> mostrar)
        {
            return string.Join(", ", (elementos ?? new object[0]).Cast<object>().Select((e, i) => i + " " + mostrar(e)));
        }

        static IEnumerable<Element> Visibles(Element elemento)
        {
            foreach (var hijo in elemento.Hijos)
            {
                if (hijo is VisualElement visual && !visual.IsVisible)
                {
                    continue;
                }
                yield return hijo;
                foreach (var nieto in Visibles(hijo))
                {
                    yield return nieto;
                }
            }
        }

        T Buscar<T>(Func<T, bool> criterio) where T : View
        {
            var vista = Visibles(PaginaActual).OfType<T>().FirstOrDefault(criterio);
            if (vista == null)
            {
                throw new ArgumentException("no se ve esa vista");
            }
            return vista;
        }
    }
}
