/*
 * A Xamarin.Forms menu page whose button handlers each open another page modally, most passing a
 * string to that page's constructor. The constructor loads the compiled XAML, sets a white
 * background and clears the static Datos.valor flag.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CydaVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            BackgroundColor = Color.White;
            // Because the field is static and this runs on every construction, building a new
            // MainPage resets it to false whatever another page left in it.
            Datos.valor = false;
        }

        private async void Configuracion_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Configuracion("Configuracion"));
        }

        

        private async void Clasific_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Clasificacion("Clasificacion"));
        }

        private async void Calendario_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Calendario("Calendario"));
        }

        /// <summary>
        /// The three Reglamentos handlers open the same page type and differ only in the string
        /// passed: "V", "R" or "Reglamentos".
        /// </summary>
        private async void Reglam_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Reglamentos("V"));
        }

        private async void ReglamR_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Reglamentos("R"));
        }

        private async void img_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Reglamentos("Reglamentos"));
        }

        private async void Entrenos_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Datos("Entrenos"));
        }

        /// <summary>
        /// This handler and Carrera_OnClicked pass no constructor argument.
        /// </summary>
        private async void Estadistica_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Estadistica());
        }

        private async void Carrera_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new InfoCarrera());
        }

    }
}
