/*
 * Settings page that loads car names from a text file in local app data into a bound list, lets
 * the user add and remove entries, and writes the whole list back on save. Two static address
 * fields are shown in entries and replaced on save, so any code reading them sees the new values
 * for the rest of the process. Adding and removing change only the in-memory collection until save
 * runs.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.TextToSpeech;

namespace CydaVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Configuracion : ContentPage
    {
        /// <summary>
        /// Static, so the values outlive the page and are shared by every instance.
        /// </summary>
        public static string dirIp32 = "192.168.1.130";
        public static string dirIp24 = "192.168.1.142";

        private string[] coches;
        /// <summary>
        /// Bound as the list's ItemsSource, so Add and Remove here update the list view directly.
        /// </summary>
        ObservableCollection<string> data = new ObservableCollection<string>();
        public Configuracion(string titulo)
        {
            InitializeComponent();
            Ip.Text = dirIp32;
            Ip24.Text = dirIp24;
            string memoria = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "coches.txt");
            // With no saved file the list starts empty.
            if (File.Exists(memoria))
            {
                coches = File.ReadAllLines(memoria);
                foreach (var coche in coches)
                {
                    data.Add(coche);
                }
            }
            lstCoches.ItemsSource = data;
        }

        void btnSalvar_OnClicked(object sender, EventArgs e)
        {
            try
            {
                string memoria = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "coches.txt");
                // The old file is deleted first because each entry is appended; otherwise a second
                // save would append the list again after the previous one.
                if (File.Exists(memoria))
                {
                    File.Delete(memoria);
                }
                foreach (var coche in lstCoches.ItemsSource)
                {
                    File.AppendAllText(memoria, coche + Environment.NewLine);
                }
                // Addresses are updated only after the file is written, so a failed write leaves
                // them unchanged.
                dirIp32 = Ip.Text;
                dirIp24 = Ip24.Text;
                DisplayAlert("Salvar", "Datos guardados correctamente.", "OK");
            }
            catch (Exception)
            {
                DisplayAlert("ERROR", "No se han podido guardar los datos.", "OK");
            }
        }

        void btnCoche_OnClicked(object sender, EventArgs e)
        {
            // Names of two characters or fewer are ignored.
            if (entryCoche.Text.Length > 2)
            {
                data.Add(entryCoche.Text);
                DisplayAlert("Agregar", "Coche agregado al listado de coches disponibles. Salve los datos para que este cambio sea permanente.", "OK");
                entryCoche.Text = "";
            }
        }

        void btnElimCoche_OnClicked(object sender, EventArgs e)
        {
            if (lstCoches.SelectedItem == null)
            {
                return;
            }
            // Remove drops only the first matching string, so one of several duplicates goes.
            data.Remove(lstCoches.SelectedItem.ToString());
            DisplayAlert("Eliminar", "Coche eliminado al listado de coches disponibles. Salve los datos para que este cambio sea permanente.", "OK");
        }

        void btnSonido_OnClicked(object sender, EventArgs e)
        {
            CrossTextToSpeech.Dispose();
            CrossTextToSpeech.Current.Speak(entrySound.Text, null, 1f, 1.5f, 1f);
        }
    }
}
