/*
 * Lists the files in the app's local data folder whose names start with "EntrenoCoche" and lets
 * the user open or delete the selected one. The names live in an observable collection bound to
 * lstFich. CargaFicheros rebuilds it at construction and after opening a file, while deleting
 * removes just that name. Any exception, including one from having no selection, is caught and
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CydaVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Estadistica : ContentPage
    {
        /// <summary>
        /// Bound as lstFich's ItemsSource, so adds and removals here appear in the list without
        /// rebinding.
        /// </summary>
        private ObservableCollection<String> data = new ObservableCollection<string>();

        public Estadistica()
        {
            InitializeComponent();
            CargaFicheros();
        }

        private void btnCargar_OnClicked(object sender, EventArgs e)
        {
            try
            {
                string leer =
                    File.ReadAllText(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        lstFich.SelectedItem.ToString()));

                // Guardar receives both the file's text and its full path.
                Navigation.PushModalAsync(new Guardar(leer,
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        lstFich.SelectedItem.ToString())));

                CargaFicheros();
            }
            catch (Exception)
            {
            }
        }

        private void BtnDelete_OnClicked(object sender, EventArgs e)
        {
            try
            {
                if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    lstFich.SelectedItem.ToString())))
                {
                    File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        lstFich.SelectedItem.ToString()));
                    // Updates the bound list directly instead of rescanning the folder.
                    data.Remove(lstFich.SelectedItem.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        private void CargaFicheros()
        {
            var appFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            DirectoryInfo di = new DirectoryInfo(appFolder);
            // Clearing first keeps repeated calls from listing names twice.
            data.Clear();
            foreach (FileInfo file in di.GetFiles("EntrenoCoche*"))
            {
                data.Add(file.Name);
            }

            lstFich.ItemsSource = data;
        }
    }
}
