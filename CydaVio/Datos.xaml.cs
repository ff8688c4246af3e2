using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.TextToSpeech;
using Plugin.TextToSpeech.Abstractions;


namespace CydaVio
{
    /// <summary>
    /// Class: Datos
    /// Description: Manages the display and interaction with Datos.Xaml.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Datos: ContentPage
    {
        /// <summary>
        /// Shared by every Datos instance. It gates the request in the timer callback and is the
        /// callback's return value, so false stops polling at the next tick.
        /// </summary>
        public static bool valor = true;
        /// <summary>
        /// While true, replies to polls leave the title and lap labels unchanged.
        /// </summary>
        public static bool bloqueo = false;
        System.Timers.Timer tiempo;
        int mins = 0;
        int secs = 0;
        int mills = 1;
        Log lg = new Log();
        string carril = "";
        string errMsg = "";
        string resp = "";
        string dirIpFin = "";
        IEnumerable<Locale> locales;
        /// <summary>
        /// One client serves all requests from every instance.
        /// </summary>
        static HttpClient client = new HttpClient();

        /// <summary>
        /// Datos
        /// Sets the binding information and initializes the label.
        /// </summary>
        public Datos(string titulo)
        {            
            InitializeComponent();
            BindingContext = new MyViewModel();
            // Nothing polls until Connect is pressed.
            valor = false;
            miLabel.Text = "Desconectado";            
        }
        /// <summary>
        /// CarrilList
        /// Provides a list of available carrils for selection.
        /// </summary>
        public IList<string> CarrilList
        {
            get { return new List<string> { "Carril 1", "Carril 2", "Carril 3", "Carril 4", "Carril 5", "Carril 6", "Carril 7", "Carril 8" }; }
        }

        /// <summary>
        /// Colores
        /// A list to hold color options for UI display or settings.
        /// </summary>
        public List<string> Colores { get; set; }
        public void MiModeloDeVista()
        {
            Colores = new List<string>
        {
            "Rojo",
            "Azul",
            "Verde",
            "Amarillo",
            "Naranja"
        };
        }

        /// <summary>
        /// OnBackButtonPressed
        /// A method to set valor to false.  Its purpose is to stop the
        /// polling so that there will not be a Mono error if we leave this
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Polling is cleared first so the timer ends on its next tick. Then the foreground
            // service started on connect is stopped.
            valor = false;
            DependencyService.Get<IMiServicio>().Stop();
            return base.OnBackButtonPressed();
        }


        /// <summary>
        /// ButtonC_OnClicked
        /// Initiates a connection to the selected carril. 
        /// - Chooses the route address from the 1/32 or 1/24 setting.
        /// - Sets up and starts polling for real-time data updates via a timer.
        /// - Sets valor to true so that polling will begin.
        /// </summary>
        private void ButtonC_OnClicked(object sender, EventArgs e)
        {
            miLabel.Text = "Conectando ....";
            grdDatos.IsVisible = true;
            // Set before the timer starts, so the first tick sends a request and keeps the timer
            // alive.
            valor = true;
            btnReini.IsVisible = true;
            btnBlock.IsVisible = true;
            btnUnblock.IsVisible = true;
            btnSave.IsVisible = true;
            // The address is fixed at connect time. Toggling the scale later takes effect only on
            // the next Connect.
            if (chk32.IsChecked)
            {
                dirIpFin = Configuracion.dirIp32;
            }
            else
            {
                dirIpFin = Configuracion.dirIp24;
            }
            try { 
                DependencyService.Get<IMiServicio>().Start();                
                // Ticks every 3 s and lives while valor is true at a tick. Each press of Connect
                // starts another timer.
                Device.StartTimer(TimeSpan.FromSeconds(3), () =>
                {                    
                    // Runs on the UI thread because GetInfoCarril writes the labels directly.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (valor)
                        {
                            // carril holds the picker value, so lane 3 sends "3D". The "D" option
                            // turns on lap parsing.
                            resp = await GetInfoCarril(carril + "D","D");
                        }
                    });                    
                    // Returns the value as it is now, before the queued request ends. A request
                    // that clears valor stops the timer on the following tick.
                    return valor;
                });
            }
            catch (Exception ex)
            {
                lg.EscribirLog("error conenctando" + ex.Message);
                errMsg = ex.Message;
            }
        }

        /// <summary>
        /// OnCheckBox32CheckedChanged
        /// Handles the check/uncheck of the 32 bit checkbox so that only
        /// one can be checked at a time.
        /// </summary>
        private void OnCheckBox32CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking one box checks the other, so exactly one scale stays selected. The other
            // box's handler then finds the states already consistent.
            if (chk32.IsChecked)
            {
                chk24.IsChecked = false;
            }
            else
            {
                chk24.IsChecked = true;
            }
        }

        /// <summary>
        /// OnCheckBox24CheckedChanged
        /// Handles the check/uncheck of the check box so that only
        /// one can be checked at a time.
        /// </summary>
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

        private void ButtonIP_OnClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// btnBlock_OnClicked
        /// Send the command to the route to block the carril
        /// and show the blocked state in the UI.
        /// </summary>
        private async void btnBlock_OnClicked(object sender, EventArgs e)
        {
            try
            {
                grdDatos.IsVisible = true;
                lg.EscribirLog("Se llama a bloqueo");
                // Reads the picker's current selection. With none selected, item is null and the
                // resulting exception is logged.
                var item = (MyItem)CarrilPic.SelectedItem;
                resp = await GetInfoCarril(item.Value + "B", "B");
                // "" means the request failed. The blocked state and title are left unchanged.
                if (resp == "") return;
                // From here on, polling stops updating the title and lap labels until unblock.
                bloqueo = true;
                miLabel.Text = "CARRIL BLOQUEADO!!";
            }
            catch (Exception ex)
            {
                lg.EscribirLog("error " + ex.Message);
                errMsg = ex.Message;
            }
        }

        /// <summary>
        /// ButtonR_OnClicked
        /// Send the command to the route to reinitialize the carril
        /// and reset the UI labels.
        /// </summary>
        private async void ButtonR_OnClicked(object sender, EventArgs e)
        {
            try
            {
                grdDatos.IsVisible = true;
                lg.EscribirLog("Se llama a reinicio");
                var item = (MyItem)CarrilPic.SelectedItem;
                resp = await GetInfoCarril(item.Value + "R", "R");                
                if (resp == "") return;
                // Labels are reset locally to a zero lap state.
                miLabelVT.Text = "Num Vueltas: 0";
                miLabelVR.Text = "Vuelta Rápida: 0";
                miLabelVRT.Text = "Vuelta Rápida Tiempo: ";
                miLabelVUT.Text = "Última Vuelta: ";
                miLabelVTT.Text = "Últimas Vueltas: ";

            }
            catch (Exception ex)
            {
                lg.EscribirLog("error " + ex.Message);
                errMsg = ex.Message;
            }
        }

        /// <summary>
        /// btnUnblock_OnClicked
        /// Send the command to the route to unblock the carril
        /// and restore the information title in the UI.
        /// </summary>
        private async void btnUnblock_OnClicked(object sender, EventArgs e)
        {
            try
            {                
                try
                {
                    grdDatos.IsVisible = true;
                    lg.EscribirLog("Se llama a DESbloqueo");
                    var item = (MyItem)CarrilPic.SelectedItem;
                    resp = await GetInfoCarril(item.Value + "U", "U");
                    if (resp == "") return;
                    bloqueo = false;
                    miLabel.Text = "INFORMACIÓN DEL CARRIL";
                }
                catch (Exception ex)
                {
                    lg.EscribirLog("error " + ex.Message);
                    errMsg = ex.Message;
                }
            }
            catch (Exception ex)
            {
                lg.EscribirLog("error " + ex.Message);
                errMsg = ex.Message;
            }
        }

        /// <summary>
        /// BtnSave_OnClicked
        /// Opens the save page modally, passing it the current carril reading
        /// grabbed from the route.
        /// </summary>
        private async void BtnSave_OnClicked(object sender, EventArgs e)
        {
            // Passes the last reply text, a ';'-separated reading, or "" if the last request
            // failed.
            await Navigation.PushModalAsync(new Guardar(resp, ""));
        }

        /// <summary>
        /// OnPickerSelectedIndexChanged
        /// Obtains the selected carril from the user and sets it so that it can be picked up by 
        /// our timer instance.  It also enables the carril connect button.
        /// </summary>
        private async void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing lane stops the running poll. Polling resumes only when Connect is pressed
            // again.
            valor = false;
            miLabel.Text = "Desconectado";
            var picker = (Picker)sender;
            var item = (MyItem)picker.SelectedItem;
            lg.EscribirLog("Conectar a " + item.Value);
            carril = item.Value;
            btnConn.IsVisible = true;
            grdView.IsVisible = true;
        }

        /// <summary>
        /// GetComentarios
        /// A routine to read the response from the route and extract the information that
        /// is identified and display it in the UI.  It also checks to see if sound is enabled,
        /// if it is vocalizes the response.
        /// </summary>
        private async Task<string> GetComentarios(int carril)
        {
            var resp = "";
            try
            {
                resp = await Cliente.ConectarAsync(Convert.ToInt16(((MyItem)CarrilPic.SelectedItem).Value), dirIpFin);
                if (resp == "Error")
                {
                    return resp;
                }
                if (resp == "No conectado")
                {
                    return resp;
                }
                else
                {
                    var arrayDeCadenas = resp.Split(';');
                    if (arrayDeCadenas.Length > 3)
                    {
                        int numVueltas = Convert.ToInt16(miLabelVT.Text.Replace("Num Vueltas: ", ""));
                        miLabelVT.Text = "Num Vueltas: " + arrayDeCadenas[0];                        
                        miLabelVR.Text = "Vuelta Rápida: " + arrayDeCadenas[1];
                        miLabelVRT.Text = "Vuelta Rápida Tiempo: " + arrayDeCadenas[2];
                        miLabelVUT.Text = "Última Vuelta: " + arrayDeCadenas[3];
                        miLabelVTT.Text = "Últimas Vueltas: ";
                        for (int i = 4; i < arrayDeCadenas.Length; i++)
                        {
                            if (i < 10)
                            {
                                miLabelVTT.Text = miLabelVTT.Text + arrayDeCadenas[i] + Environment.NewLine;
                            }
                        }
                        if (chkSonido.IsChecked)
                        {
                            await TextToSpeech.SpeakAsync(miLabelVT.Text,
                            new SpeechOptions
                            {
                                Locale = locales.Single(l => l.Name == "español (España)")
                            });
                            if (Convert.ToInt16(arrayDeCadenas[0]) > numVueltas)
                            {
                                await SpeakNow(miLabelVUT.Text.Replace("Última Vuelta: ", ""));
                            }
                        }
                    }
                    return resp;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return "";
        }

        /// <summary>
        /// SpeakNow
        /// A routine to vocalize a given text string.  There is a hack in here
        /// to say the text as two separate numbers because it didn't sound good
        /// saying the time as a whole number and decimal.
        /// </summary>
        public async Task SpeakNow(string vuelta)
        {
            var locales = await TextToSpeech.GetLocalesAsync();
            // The first locale returned is the current default Locale
            var current = locales.FirstOrDefault();
            var options = new SpeechOptions()
            {
                Volume = 0.75f,
                Pitch = 1.5f,
                Locale = locales.Single(l => l.Name == "español (España)")
            };

            // This method will block until utterance is finished utter
            int pos = vuelta.IndexOf(".");
            // "12.345" is spoken as "12" and then "34". The text needs a '.' followed by at least
            // two digits.
            await TextToSpeech.SpeakAsync(vuelta.Substring(0, pos), options);
            await TextToSpeech.SpeakAsync(vuelta.Substring(pos + 1, 2), options);
        }

        /// <summary>
        /// Timer_Elapsed
        /// A timer handler that calls the cliente module to get information from the route about
        /// the assigned carril and processes the info to display it in the UI.
        /// </summary>
        private async void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var data = await Cliente.ConectarAsync(Convert.ToInt16(((MyItem)CarrilPic.SelectedItem).Value), dirIpFin);
            var arrayDeCadenas = data.Split(';');
            try
            {
                if (arrayDeCadenas.Length > 3)
                {
                    int numVueltas = Convert.ToInt16(miLabelVT.Text.Replace("Num Vueltas: ", ""));
                    miLabelVT.Text = "Num Vueltas: " + arrayDeCadenas[0];                    
                    miLabelVR.Text = "Vuelta Rápida: " + arrayDeCadenas[1];
                    miLabelVRT.Text = "Vuelta Rápida Tiempo: " + arrayDeCadenas[2];
                    miLabelVUT.Text = "Última Vuelta: " + arrayDeCadenas[3];
                    miLabelVTT.Text = "Últimas Vueltas: ";
                    for (int i = 4; i < arrayDeCadenas.Length; i++)
                    {
                        if (i < 10)
                        {
                            miLabelVTT.Text = miLabelVTT.Text + arrayDeCadenas[i] + Environment.NewLine;
                        }
                    }
                    if (Convert.ToInt16(arrayDeCadenas[0]) > numVueltas)
                    {
                        await SpeakNow(miLabelVUT.Text.Replace("Última Vuelta: ", ""));
                    } 

                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
        }

        /// <summary>
        /// GetInfoCarril
        /// Implementation of the httpclient to read the information about the
        /// selected carril from the route and display it in the UI.
        /// </summary>
        private async Task<string> GetInfoCarril(string carril, string opt)
        {
            // carril is the full command, the lane number plus D, B, R or U, and opt repeats the
            // letter. Only "D" parses laps. Returns the cleaned reply, or "" on any failure.
            try
            {
                // With carril "3D" the query string becomes info=3D.
                var response = await client.GetAsync(String.Format("http://" + dirIpFin + "/api/Carril?info={0}", carril));
                // A non-success status throws into the catch below, which returns "".
                response.EnsureSuccessStatusCode();

                var resp = await response.Content.ReadAsStringAsync();
                // The body is a JSON string. The escaped \n separators become ';' and the quotes
                // are dropped, so "3\n12\n4" becomes 3;12;4.
                resp = resp.Replace("\\n", ";").Replace("\"", "");
                if (!bloqueo) //para que no cambie el carril
                {
                    miLabel.Text = "INFORMACIÓN DEL CARRIL"; 
                } 
                
                // "Error" and "No conectado" stop polling. Any other reply, including replies to
                // B, R and U, turns polling on.
                if (resp == "Error")
                {
                    miLabel.Text = "Se ha producido un error ";
                    valor = false;
                }
                else if (resp == "No conectado")
                {
                    miLabel.Text = "No se ha podido conectar ";
                    valor = false;
                }
                else
                {
                    valor = true;
                    var arrayDeCadenas = resp.Split(';');
                    // Fields are lane, lap count, fast-lap number, fast-lap time, last lap, then
                    // earlier laps. A reply is used only if field 0 matches the lane asked for, it
                    // has at least 5 fields, and it is a poll.
                    if ((arrayDeCadenas[0] + "D" == carril) && (arrayDeCadenas.Length > 4) && (opt == "D"))
                    {
                        // Stays 0 while blocked, so any positive lap count passes the voice check
                        // below.
                        var numVueltas = 0;
                        if (!bloqueo)
                        {
                            // The previous count is read back from the label before it is
                            // overwritten. The label must keep its prefix and an Int16 number.
                            numVueltas = Convert.ToInt16(miLabelVT.Text.Replace("Num Vueltas: ", ""));
                            miLabelVT.Text = "Num Vueltas: " + arrayDeCadenas[1];
                            miLabelVR.Text = "Vuelta Rápida: " + arrayDeCadenas[2];
                            miLabelVRT.Text = "Vuelta Rápida Tiempo: " + arrayDeCadenas[3];
                            miLabelVUT.Text = "Última Vuelta: " + arrayDeCadenas[4];
                            miLabelVTT.Text = "Últimas Vueltas: ";
                            // Shows at most fields 5 to 19, which is 15 earlier laps.
                            for (int i = 5; i < arrayDeCadenas.Length; i++)
                            {
                                if (i < 20)
                                {
                                    miLabelVTT.Text = miLabelVTT.Text + arrayDeCadenas[i] + Environment.NewLine;
                                }
                            }
                        }

                        // Speaks only when the lap count rose since the last poll, so once per new
                        // lap.
                        if ((chkSonido.IsChecked) && (Convert.ToInt16(arrayDeCadenas[1]) > numVueltas))
                        {
                            // The label now holds the new count. When it equals field 2, the lap
                            // just finished is the fastest and is announced before its time.
                            if (Convert.ToInt16(miLabelVT.Text.Replace("Num Vueltas: ", "")) == Convert.ToInt16(arrayDeCadenas[2]))
                            {
                                await CrossTextToSpeech.Current.Speak("Vuelta rápida");
                            }
                            var vuelta = miLabelVUT.Text.Replace("Última Vuelta: ", "");
                            // The time is spoken in two parts, so "12.345" becomes "12" then "34".
                            // It needs a '.' followed by at least two digits.
                            int pos = vuelta.IndexOf(".");
                            await CrossTextToSpeech.Current.Speak(vuelta.Substring(0, pos), null, 1f, 1.5f, 1);
                            await CrossTextToSpeech.Current.Speak(vuelta.Substring(pos + 1, 2), null, 1f, 1.5f, 1);
                        }
                    }                    
                }

                return resp;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                // Any exception, including parse or speech errors, shows a connection failure and
                // returns "".
                miLabel.Text = "No se ha podido conectar ";
            }
            return "";
        }

        /// <summary>
        /// Items for the lane picker. Value is the lane number sent to the route.
        /// </summary>
        private class MyViewModel
        {
            public List<MyItem> Items { get; set; }

            public MyViewModel()
            {
                Items = new List<MyItem>
            {
                new MyItem { Text = "Carríl 1", Value = "1" },
                new MyItem { Text = "Carríl 2", Value = "2" },
                new MyItem { Text = "Carríl 3", Value = "3" },
                new MyItem { Text = "Carríl 4", Value = "4" },
                new MyItem { Text = "Carríl 5", Value = "5" },
                new MyItem { Text = "Carríl 6", Value = "6" },
                new MyItem { Text = "Carríl 7", Value = "7" },
                new MyItem { Text = "Carríl 8", Value = "8" }
            };
            }
        }

        private class MyItem
        {
            public string Text { get; set; }

            public string Value { get; set; }
        }
    }
}
