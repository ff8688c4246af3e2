/*
 * Opens the club calendar URL directly in WebViewPage, without the PDF viewer prefix.
 */
namespace CydaVio
{
    public class Calendario : WebViewPage
    {
        public Calendario(string titulo) : base("https://slotclub.example/calendario", false)
        {
        }
    }
}
