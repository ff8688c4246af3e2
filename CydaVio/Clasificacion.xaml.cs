/*
 * A page of buttons where each click handler opens a modal web view showing the standings page of
 * one racing series, with a fresh page built for every click.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CydaVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Clasificacion : ContentPage
    {
        public Clasificacion(string titulo)
        {
            // Loads the XAML layout whose buttons are wired to the handlers below; the background
            // is set afterwards, so white overrides any background the XAML gives.
            InitializeComponent();
            BackgroundColor = Color.White;
        }

        /// <summary>
        /// Handlers are async void to match the event signature; awaiting the modal push keeps the
        /// navigation call inside the handler, and repeated clicks each push a separate page.
        /// </summary>
        private async void LMP_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://slotclub.example/clasificaciones/lemans-series-clasificacion", false));
        }
        private async void SCA_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://slotclub.example/clasificaciones/scaleauto-gt3-clasificacion", false));
        }
        private async void F1_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://slotclub.example/clasificaciones/f1-nsr-clasificacion", false));
        }
        private async void Inter_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://slotclub.example/clasificaciones/interseries-clasificacion", false));
        }
        private async void SCA24_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://slotclub.example/clasificaciones/scaleauto-gt-cup-clasificacion", false));
        }
        /// <summary>
        /// Adding a series means another handler like these plus a matching button in the XAML.
        /// </summary>
        private async void GRC_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://slotclub.example/clasificaciones/grupo-c-1-24-clasificacion", false));
        }
    }
}
