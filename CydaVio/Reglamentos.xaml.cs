/*
 * Shows rule documents in one of two grids, picked by the string passed to the constructor, and
 * opens a document in a modal WebViewPage when its button is clicked. The constructor must run
 * InitializeComponent before touching grdView or grdViewRll, because those fields are set from the
 * compiled XAML. Every click handler does the same thing: it builds a new WebViewPage with a fixed
 * PDF address and true as the second argument, then awaits PushModalAsync on the page's
 * Navigation. So each click stacks one more modal page.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CydaVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Reglamentos : ContentPage , INotifyPropertyChanged
    {
        /// <summary>
        /// regla picks the grid. Only the exact, case-sensitive string "V" shows grdView. Any other
        /// value, including null or "v", takes the else branch.
        /// </summary>
        public Reglamentos(string regla)
        {
            InitializeComponent();
            if (regla == "V")
            {
                // Only grdView is changed here, so grdViewRll keeps whatever visibility the XAML
                // gives it.
                grdView.IsVisible = true;
            }
            else
            {
                // This branch sets both grids, so its result does not depend on the XAML defaults
                // for either of them.
                grdView.IsVisible = false;
                grdViewRll.IsVisible = true;
            }
        }

        /// <summary>
        /// Each handler is async void to fit the Clicked event signature. Awaiting keeps the UI
        /// thread free while the modal page is pushed.
        /// </summary>
        async void LMP_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/lmp.pdf", true));
        }
        async void GT_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/gt.pdf",true));
        }
        async void SCA_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/scaleauto.pdf", true));
        }
        async void F1_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/f1.pdf", true));
        }
        async void Clasicos_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/clasicos.pdf", true));
        }
        async void SRC_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/src.pdf", true));
        }
        async void GRC_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/grupo-c.pdf", true));
        }
        async void GR5_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/grupo-5.pdf", true));
        }
        async void DTM_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/dtm.pdf", true));
        }
        async void Camion_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/camiones.pdf", true));
        }
        /// <summary>
        /// The handlers from here down differ from the earlier ones only in the PDF they open.
        /// Adding a document means adding another handler of the same shape.
        /// </summary>
        async void SCA24_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/scaleauto-24.pdf", true));
        }
        async void GRC24_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/grupo-c-24.pdf", true));
        }
        async void RNR_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/rnr.pdf", true));
        }
        async void SCARLL_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/scaleauto-cup.pdf", true));
        }
        async void TARGA_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/targa.pdf", true));
        }
        async void SRCCUP_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/src-cup.pdf", true));
        }
        async void SCX_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/scx-cup.pdf", true));
        }
        async void NINCO_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://club-files.example/ugd/ninco-cup.pdf", true));
        }
    }
}
