/*
 * Shows the results of a lap-timing session or a saved car setup, lets the user pick a car and
 * fill in setup fields, and saves the whole form as JSON. The constructor fills the form from one
 * of two input formats and loads the car list. The save button reads the form back into a MyCoche
 * and writes it to a file. The file path given at construction is kept so that saving overwrites
 * that file rather than creating a new one.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CydaVio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Guardar
	{
		public Guardar(string datos, string fichero)
		{
			InitializeComponent();
			fichEstad = fichero;
			
			// Car names are read one per line from coches.txt; without that file the picker stays
			// empty and every save is refused.
			var dirDatos = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "coches.txt");
			if (File.Exists(dirDatos))
			{
				coches=File.ReadAllLines(dirDatos);
				foreach (var coche in coches)
				{
					CochesPic.Items.Add(coche);
				}
			}
			// Input with at least four ';'-separated parts is lap data, and its first part is
			// unused; any other input longer than five characters is read as a JSON MyCoche.
			var partes=datos.Split(';');
			if (partes.Length>3)
			{
				miLabelVT.Text="Num Vueltas: "+partes[1];
				miLabelVR.Text="Vuelta Rápida: "+partes[2];
				miLabelVRT.Text="Vuelta Rápida Tiempo: "+partes[3];
				miLabelVUT.Text="Última Vuelta: "+(partes.Length>4 ? partes[4] : "");
				miLabelVTT.Text="Últimas Vueltas: ";
				// Lap times start at index 5, and the i<20 check caps them at 15 lines; with 30
				// parts, only indices 5 to 19 are shown.
				for (int i = 5; i < partes.Length; i++)
				{
					if (i<20) miLabelVTT.Text += partes[i]+Environment.NewLine;
				}
			}else if(datos.Length>5)
			{
				var coche = JsonConvert.DeserializeObject<MyCoche>(datos);
				lblTitulo.Text="Datos con fecha: "+coche.Fecha;
				entryCarroc.Text=coche.Carroceria;
				entryChas.Text=coche.Chasis;
				CochesPic.SelectedItem=coche.Coche;
				entryCorona.Text=coche.Corona;
				miLabelVTT.Text=coche.DatosVueltas;
				entryEjes.Text=coche.Ejes;
				entryLlantasD.Text=coche.LlantasD;
				entryLlantasT.Text=coche.LlantasT;
				entryOtros.Text=coche.Otros;
				entryPeso.Text=coche.Peso;
				entryPinon.Text=coche.Pinon;
				entrySusp.Text=coche.Suspensiones;
				miLabelVT.Text=coche.Vueltas;
				miLabelVRT.Text=coche.VueltaRapida;
				entryNeumaticos.Text=coche.Neumaticos;
				entryCarril.Text=coche.Carril;
			}
		}

		private async void OnPickerSelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void BtnSave_OnClicked(object sender, EventArgs e)
		{
			try
			{
				if (CochesPic.SelectedItem!=null && CochesPic.SelectedItem.ToString()!="")
				{
					// The default name combines the car and today's short date, with '/' replaced
					// by '_' so the date cannot add path separators.
					var dirLocal = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EntrenoCoche_" + CochesPic.SelectedItem + "_" + DateTime.Now.ToShortDateString().Replace("/", "_") + ".txt");
					if (fichEstad!="") dirLocal = fichEstad;

					var oCoche = new MyCoche()
					{
						Carroceria = entryCarroc.Text,
						Chasis = entryChas.Text,
						Coche = CochesPic.SelectedItem.ToString(),
						Corona = entryCorona.Text,
						DatosVueltas = miLabelVTT.Text,
						Ejes = entryEjes.Text,
						LlantasD = entryLlantasD.Text,
						LlantasT = entryLlantasT.Text,
						Otros = entryOtros.Text,
						Peso = entryPeso.Text,
						Neumaticos = entryNeumaticos.Text,
						Carril=entryCarril.Text,
						Pinon = entryPinon.Text,
						Suspensiones = entrySusp.Text,
						Vueltas = miLabelVT.Text,
						VueltaRapida = miLabelVRT.Text,
						Fecha = DateTime.Now.ToLongDateString()
					};
					var sJsonCoche = JsonConvert.SerializeObject(oCoche);
					if (File.Exists(dirLocal)) File.Delete(dirLocal);
					File.WriteAllText(dirLocal, sJsonCoche);
					DisplayAlert("Salvar", "Datos guardados correctamente.", "OK");
				}else{
					DisplayAlert("ERROR", "Debe seleccionar un coche para poder guardar los datos.", "OK");
				}
			}
			catch (Exception)
			{
				// Any failure while building the path, serializing or writing the file ends here,
				// and the exception details are discarded.
				DisplayAlert("ERROR", "No se han podido guardar los datos.", "OK");
			}
		}
		private string[] coches;
		/// <summary>
		/// An empty value means no file was given, so each save builds a new car-and-date file name
		/// instead.
		/// </summary>
		private string fichEstad="";
	}
}
