// Stand-in of Xamarin.Forms.Platform.Android: starts Forms and hands the application to the activity.
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            DependencyService.Registrar(activity.GetType().Assembly);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// This only sets Application.Current and never renders MainPage.
        /// </summary>
        public void LoadApplication(global::Xamarin.Forms.Application application)
        {
            global::Xamarin.Forms.Application.Current = application;
        }
    }
}
