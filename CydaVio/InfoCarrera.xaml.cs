/*
 * Shows live lap data for all eight lanes at once. The Conectar button picks the 1/32 or 1/24
 * server address from Configuracion. A 3-second timer then queries each lane in turn over HTTP and
 * writes the fastest lap, last lap and lap count into three parallel label arrays. The flag valor
 * keeps the timer running; pressing back clears it, which stops both the timer and any lane sweep
 * in progress. The two checkboxes are kept in opposite states.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CydaVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoCarrera : ContentPage
    {
        /// <summary>
        /// One client shared by all instances and every poll, so requests can reuse connections
        /// instead of opening a new one per lane.
        /// </summary>
        static HttpClient client = new HttpClient();
        bool valor = false;
        string dirIpFin = "";
        string errMsg = "";
        Label[] vueltaRapida;
        Label[] ultimaVuelta;
        Label[] numVueltas;

        public InfoCarrera()
        {
            InitializeComponent();
            // Element carril - 1 of each array is lane carril's label, so lane 1 is element 0 and
            // lane 8 is element 7.
            vueltaRapida = new[] { miLabelVRT1, miLabelVRT2, miLabelVRT3, miLabelVRT4, miLabelVRT5, miLabelVRT6, miLabelVRT7, miLabelVRT8 };
            ultimaVuelta = new[] { miLabelVUT1, miLabelVUT2, miLabelVUT3, miLabelVUT4, miLabelVUT5, miLabelVUT6, miLabelVUT7, miLabelVUT8 };
            numVueltas = new[] { miLabelVT1, miLabelVT2, miLabelVT3, miLabelVT4, miLabelVT5, miLabelVT6, miLabelVT7, miLabelVT8 };
        }

        protected override bool OnBackButtonPressed()
        {
            // Clearing valor ends the lane loop before its next lane and stops the timer at its
            // next tick.
            valor = false;
            return base.OnBackButtonPressed();
        }

        private void ButtonC_OnClicked(object sender, EventArgs e)
        {
            valor = true;
            if (chk32.IsChecked)
            {
                dirIpFin = Configuracion.dirIp32;
            }
            else
            {
                dirIpFin = Configuracion.dirIp24;
            }
            // Each tick queues a sweep of lanes 1 to 8 on the UI thread, where the labels are
            // updated, and returns valor. While valor is true the timer fires again after 3
            // seconds; once back has cleared it, the timer stops.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // valor is checked before every lane, so leaving the page stops a sweep
                    // partway through.
                    for (int carril = 1; carril <= 8 && valor; carril++)
                    {
                        await GetInfoCarril(carril);
                    }
                });
                return valor;
            });
        }

        /// <summary>
        /// Setting the other box to the opposite state means that checking 1/32 unchecks 1/24 and
        /// the reverse.
        /// </summary>
        private void OnCheckBox32CheckedChanged(object sender, EventArgs e)
        {
            if (chk32.IsChecked)
            {
                chk24.IsChecked = false;
            }
            else
            {
                chk24.IsChecked = true;
            }
        }

        private void OnCheckBox24CheckedChanged(object sender, EventArgs e)
        {
            if (chk24.IsChecked)
            {
                chk32.IsChecked = false;
            }
            else
            {
                chk32.IsChecked = true;
            }
        }

        private async Task GetInfoCarril(int carril)
        {
            try
            {
                var resp = await client.GetStringAsync(String.Format("http://" + dirIpFin + "/api/Carril?info={0}D", carril));
                // The body is a quoted string whose lines arrive as a backslash followed by n.
                // Those become ; and the quotes are removed. For example, lane 8 with laps 6.25
                // and 6.125 gives 8;2;2;6.125;6.125;6.125;6.250. Element 1 is then shown as the
                // lap count (2), element 3 as the fastest lap (6.125) and element 4 as the last
                // lap (6.125).
                var arrayDeCadenas = resp.Replace("\\n", ";").Replace("\"", "").Split(';');
                // A reply with five fields or fewer, such as Error, leaves the lane's labels as
                // they were.
                if (arrayDeCadenas.Length > 4)
                {
                    vueltaRapida[carril - 1].Text = "Vuelta Rápida: " + arrayDeCadenas[3];
                    ultimaVuelta[carril - 1].Text = "Última Vuelta: " + arrayDeCadenas[4];
                    numVueltas[carril - 1].Text = "Num Vueltas: " + arrayDeCadenas[1];
                }
            }
            catch (Exception ex)
            {
                // A failing lane is caught here, so the sweep goes on with the next lane.
                errMsg = ex.Message;
            }
        }
    }
}
