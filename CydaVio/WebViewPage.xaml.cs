/*
 * Shows a URL in a web view. When pdf is true, the URL is appended to the Google Docs viewer
 * address so that the PDF is rendered embedded in the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CydaVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage(string url, bool pdf)
        {
            InitializeComponent();
            if (pdf)
            {
                url = "https://docs.google.com/gview?embedded=true&url=" + url;
            }
            webView.Source = url;
        }
    }
}
