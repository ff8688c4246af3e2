/*
 * Checks that each menu image opens its page, that Configuracion adds, removes and saves cars and
 * addresses, that Estadistica loads, edits and deletes saved practice files, and that the rules
 * and classification pages open their web addresses.
 */
using System.IO;
using Newtonsoft.Json;
using Xunit;

namespace CydaVio.Tests
{
    public class PaginasTests : PruebaTelefono
    {
        [Theory]
        [InlineData("calen.png", "== Calendario\nweb: https://slotclub.example/calendario\n")]
        [InlineData("clas.png", "== Clasificacion")]
        [InlineData("estadisticas.png", "== Estadistica")]
        [InlineData("icon.png", "== Datos")]
        [InlineData("reglamVelc.png", "== Reglamentos")]
        [InlineData("reglamRally.png", "== Reglamentos")]
        [InlineData("conf.png", "== Configuracion")]
        public void ElMenuAbreCadaPagina(string imagen, string pagina)
        {
            // Every case starts on MainPage, whose first visible view is the HSC3 image, and back
            // must return there.
            Assert.StartsWith("== MainPage\nimage: HSC3.png\n", Telefono.Pantalla());
            Assert.StartsWith(pagina, Hacer("tap " + imagen));
            Assert.StartsWith("== MainPage", Hacer("back"));
        }

        [Fact]
        public void ConfiguracionAgregaEliminaYSalvaCoches()
        {
            var pantalla = Hacer("tap conf.png", "type entryCoche GT", "tap Agregar Coche");
            // After adding GT the list still has no items, as the empty list text shows.
            Assert.Contains("list lstCoches:  |", pantalla);
            Hacer("type entryCoche Ferrari", "tap Agregar Coche", "type entryCoche Porsche", "tap Agregar Coche");
            // Item 0 is Ferrari, so deleting it leaves only Porsche.
            pantalla = Hacer("select lstCoches 0", "tap Eliminar Coche");
            Assert.Contains("list lstCoches: 0 Porsche |", pantalla);
            Hacer("type Ip 127.0.0.1:9999", "type Ip24 127.0.0.1:9998", "tap Salvar Cambios");
            Assert.Contains("alert: Salvar: Datos guardados correctamente. [OK]", Salida);
            // The saved file holds one line per car.
            Assert.Equal("Porsche\n", File.ReadAllText(Fichero("coches.txt")));
            pantalla = Hacer("back", "tap conf.png");
            Assert.Contains("entry Ip: 127.0.0.1:9999\n", pantalla);
            Assert.Contains("entry Ip24: 127.0.0.1:9998\n", pantalla);
            Assert.Contains("list lstCoches: 0 Porsche |", pantalla);
            File.Delete(Fichero("coches.txt"));
            // Replacing coches.txt with a folder makes the next save fail, which must show the
            // error alert.
            Directory.CreateDirectory(Fichero("coches.txt"));
            Hacer("tap Salvar Cambios");
            Assert.Contains("alert: ERROR: No se han podido guardar los datos. [OK]", Salida);
        }

        [Fact]
        public void EstadisticaCargaYEliminaEntrenos()
        {
            File.WriteAllText(Fichero("coches.txt"), "Ferrari\nPorsche\n");
            File.WriteAllText(Fichero("EntrenoCoche_Porsche_1.txt"), JsonConvert.SerializeObject(new MyCoche { Coche = "Porsche", Chasis = "C7", Fecha = "lunes" }));
            // An empty JSON object gives a second practice file with no fields set, used only for
            // deletion.
            File.WriteAllText(Fichero("EntrenoCoche_Ferrari_2.txt"), "{}");
            var pantalla = Hacer("tap estadisticas.png");
            Assert.Contains("EntrenoCoche_Porsche_1.txt", pantalla);
            Assert.Contains("EntrenoCoche_Ferrari_2.txt", pantalla);
            // The file list order is not fixed, so the index of the Porsche file is read from the
            // screen text.
            var indice = pantalla.IndexOf("0 EntrenoCoche_Porsche") > 0 ? 0 : 1;
            pantalla = Hacer("select lstFich " + indice, "tap Cargar Datos");
            Assert.StartsWith("== Guardar", pantalla);
            Assert.Contains("label lblTitulo: Datos con fecha: lunes\n", pantalla);
            Assert.Contains("entry entryChas: C7\n", pantalla);
            Assert.Contains("| selected: Porsche\n", pantalla);
            Hacer("type entryPeso 82", "tap btnSave", "back");
            var coche = JsonConvert.DeserializeObject<MyCoche>(File.ReadAllText(Fichero("EntrenoCoche_Porsche_1.txt")));
            // Saving from a loaded file overwrites that same file, keeping the car and chassis and
            // adding the weight.
            Assert.Equal(("Porsche", "C7", "82"), (coche.Coche, coche.Chasis, coche.Peso));
            // 1 - indice picks the Ferrari file, whose deletion must leave only the Porsche file
            // listed.
            pantalla = Hacer("select lstFich " + (1 - indice), "tap Eliminar Datos");
            Assert.False(File.Exists(Fichero("EntrenoCoche_Ferrari_2.txt")));
            Assert.Contains("list lstFich: 0 EntrenoCoche_Porsche_1.txt |", pantalla);
        }

        [Fact]
        public void ReglamentosMuestranSuRejillaYAbrenElPdf()
        {
            var pantalla = Hacer("tap reglamVelc.png");
            Assert.Contains("[LMP]", pantalla);
            Assert.DoesNotContain("[RNR]", pantalla);
            // The LMP button opens its PDF through the Google Docs viewer address that WebViewPage
            // adds.
            Assert.Contains("web: https://docs.google.com/gview?embedded=true&url=https://club-files.example/ugd/lmp.pdf", Hacer("tap LMP"));
            pantalla = Hacer("back", "back", "tap reglamRally.png");
            Assert.Contains("[RNR]", pantalla);
            Assert.DoesNotContain("[LMP]", pantalla);
            Assert.Contains("web: https://docs.google.com/gview?embedded=true&url=https://club-files.example/ugd/targa.pdf", Hacer("tap Targa Flrio"));
        }

        [Fact]
        public void ClasificacionAbreLaCategoria()
        {
            // A category button opens WebViewPage on that category's classification address.
            Assert.Equal("== WebViewPage\nweb: https://slotclub.example/clasificaciones/f1-nsr-clasificacion\n", Hacer("tap clas.png", "tap F1 NSR"));
        }
    }
}
