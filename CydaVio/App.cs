/*
 * Application root that makes MainPage the first page shown.
 */
using Xamarin.Forms;

namespace CydaVio
{
    public class App : Application
    {
        public App()
        {
            MainPage = new MainPage();
        }
    }
}
