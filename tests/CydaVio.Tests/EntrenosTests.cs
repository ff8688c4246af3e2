/*
 * Drives the Datos, Guardar and InfoCarrera pages against the lap server Servidor. Laps and orders
 * are sent straight to the server, and the tests read back what the phone shows. Most tests reset
 * their lane with R first so that the expected counts hold. Text that depends on the pages polling
 * the server is checked with Esperar rather than with an immediate assertion.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LapServer;
using Newtonsoft.Json;
using Xunit;

namespace CydaVio.Tests
{
    public class EntrenosTests : PruebaTelefono
    {
        /// <summary>
        /// Unblocks the lane on the server first, because Vuelta drops laps for a blocked lane. It
        /// then saves the server address, opens Datos through icon.png and picks the lane; picker
        /// index 0 is lane 1.
        /// </summary>
        void Conectar(int carril, params string[] antes)
        {
            Servidor.Orden(carril + "U", true);
            Hacer("tap conf.png", "type Ip " + DireccionServidor, "tap Salvar Cambios", "back", "tap icon.png", "pick CarrilPic " + (carril - 1));
            Hacer(antes);
            Hacer("tap Conectar Carril");
        }

        [Fact]
        public void ConectarMuestraLasVueltasYLasDice()
        {
            // R clears lane 2, so the three laps below are its only ones.
            Servidor.Orden("2R", true);
            Servidor.Vuelta(2, 5.1);
            Servidor.Vuelta(2, 4.8);
            Servidor.Vuelta(2, 5.25);
            Conectar(2, "check chkSonido");
            Assert.Contains("notification 1: CydaVio: Conectado al carril\n", Salida);
            // Worked case for laps 5.1, 4.8 and 5.25: the fastest time is 4.800, which is lap 2;
            // the last lap is 5.250; the count is 3; the recent list runs newest first.
            Esperar("label miLabel: INFORMACIÓN DEL CARRIL\n", "label miLabelVRT: Vuelta Rápida Tiempo: 4.800\n", "label miLabelVUT: Última Vuelta: 5.250\n",
                "label miLabelVT: Num Vueltas: 3\n", "label miLabelVR: Vuelta Rápida: 2\n", "label miLabelVTT: Últimas Vueltas: 5.250\n4.800\n5.100\n");
            Servidor.Vuelta(2, 4.61);
            // 4.61 beats 4.8, so a new fastest lap is spoken, with the time split into 4 and 61.
            Esperar("Num Vueltas: 4\n", "speech: Vuelta rápida\nspeech: 4\nspeech: 61\n");
            Assert.DoesNotContain("Error", Salida);
            Assert.Contains("== Guardar", Hacer("tap Guardar Vueltas"));
            // After saving, the Guardar page's recent list has the new lap 4.610 at its head.
            Assert.Contains("label miLabelVTT: Últimas Vueltas: 4.610\n5.250\n4.800\n5.100\n", Telefono.Pantalla());
            Hacer("back", "back");
            Assert.Contains("service stopped: MiServicio\n", Salida);
            // Leaving Datos must stop the foreground service and clear Datos.valor.
            Assert.False(CydaVio.Datos.valor);
        }

        [Fact]
        public void ReiniciarBloquearYDesbloquearElCarril()
        {
            Servidor.Orden("4R", true);
            Servidor.Vuelta(4, 6.5);
            Conectar(4);
            Esperar("Num Vueltas: 1\n");
            Hacer("tap Reiniciar Carril");
            Esperar("label miLabelVT: Num Vueltas: 0\n");
            // The reply starts with the lane number (4) and then the count, which is 0 after the
            // app's reset.
            Assert.StartsWith("4\n0\n", Servidor.Orden("4D", true));
            Hacer("tap Bloquear Carril");
            Esperar("label miLabel: CARRIL BLOQUEADO!!\n");
            Servidor.Vuelta(4, 6.1);
            // While the lane is blocked, the 6.1 lap is dropped and the count stays 0.
            Assert.StartsWith("4\n0\n", Servidor.Orden("4D", true));
            Hacer("tap Desbloquear Carril");
            Esperar("label miLabel: INFORMACIÓN DEL CARRIL\n");
            Servidor.Vuelta(4, 6.2);
            Esperar("Num Vueltas: 1\n", "Última Vuelta: 6.200\n");
            Hacer("back");
        }

        [Fact]
        public void LasOrdenesSinServicioNoCambianElCarril()
        {
            // Nothing listens on port 1, so the connection fails and the block order must not set
            // Datos.bloqueo.
            Hacer("tap conf.png", "type Ip 127.0.0.1:1", "tap Salvar Cambios", "back", "tap icon.png", "pick CarrilPic 3", "tap Conectar Carril", "tap Bloquear Carril");
            Esperar("label miLabel: No se ha podido conectar \n");
            Assert.False(CydaVio.Datos.bloqueo);
            Hacer("back");
        }

        [Fact]
        public void GuardarVueltasGuardaElEntrenoDelCoche()
        {
            // The third car name contains a slash; saving under that name is expected to fail
            // later in this test.
            File.WriteAllText(Fichero("coches.txt"), "Ferrari\nPorsche\nF1/F2\n");
            Servidor.Orden("5R", true);
            Servidor.Vuelta(5, 7.25);
            Conectar(5);
            Esperar("Num Vueltas: 1\n");
            Hacer("tap Guardar Vueltas", "type entryChas Plafit", "tap btnSave");
            Assert.Contains("alert: ERROR: Debe seleccionar un coche para poder guardar los datos. [OK]", Salida);
            Assert.Empty(Directory.GetFiles(Carpeta, "EntrenoCoche*"));
            Hacer("pick CochesPic 1", "tap btnSave");
            // The file name is built from the car name and today's short date, with slashes turned
            // into underscores.
            var fichero = Fichero("EntrenoCoche_Porsche_" + DateTime.Now.ToShortDateString().Replace("/", "_") + ".txt");
            var coche = JsonConvert.DeserializeObject<MyCoche>(File.ReadAllText(fichero));
            Assert.Equal(("Porsche", "Plafit", "Num Vueltas: 1", "Vuelta Rápida Tiempo: 7.250"), (coche.Coche, coche.Chasis, coche.Vueltas, coche.VueltaRapida));
            Hacer("pick CochesPic 2", "tap btnSave");
            Assert.Contains("alert: ERROR: No se han podido guardar los datos. [OK]", Salida);
            Hacer("back", "back");
            // A four-field string still fills the count and fastest time, while the last lap stays
            // empty.
            Telefono.PaginaActual.Navigation.PushModalAsync(new Guardar("5;1;1;7.250", ""));
            Assert.Contains("label miLabelVRT: Vuelta Rápida Tiempo: 7.250\nlabel miLabelVUT: Última Vuelta: \nlabel miLabelVT: Num Vueltas: 1\n", Telefono.Pantalla());
        }

        [Fact]
        public void ConectarA124UsaLaDireccion124()
        {
            Servidor.Orden("6R", true);
            Servidor.Vuelta(6, 8.5);
            Hacer("tap conf.png", "type Ip 127.0.0.1:1", "type Ip24 " + DireccionServidor, "tap Salvar Cambios", "back", "tap icon.png", "pick CarrilPic 5");
            // Checking chk24 unchecks chk32; the only working address is Ip24, so the lap can only
            // arrive through the 1/24 setting.
            Assert.Contains("check chk32: [ ]\nlabel mi24: Conectar a 1/24\ncheck chk24: [x]\n", Hacer("check chk24"));
            Hacer("tap Conectar Carril");
            Esperar("Num Vueltas: 1\n");
            Hacer("back");
        }

        [Fact]
        public void InfoCarreraLlenaCadaCarril()
        {
            Servidor.Orden("1R", true);
            Servidor.Orden("8R", true);
            Servidor.Vuelta(1, 5.5);
            Servidor.Vuelta(8, 6.25);
            Servidor.Vuelta(8, 6.125);
            Hacer("tap conf.png", "type Ip " + DireccionServidor, "tap Salvar Cambios", "back");
            Telefono.PaginaActual.Navigation.PushModalAsync(new InfoCarrera());
            Hacer("tap Conectar");
            Esperar("label miLabelVRT1: Vuelta Rápida: 5.500\nlabel miLabelVUT1: Última Vuelta: 5.500\nlabel miLabelVT1: Num Vueltas: 1\n",
                "label miLabelVRT8: Vuelta Rápida: 6.125\nlabel miLabelVUT8: Última Vuelta: 6.125\nlabel miLabelVT8: Num Vueltas: 2\n");
            // Checks that polling eight lanes did not leave one connection per lane.
            Assert.True(Conexiones(18080) < 8);
            Hacer("back");
        }

        [Fact]
        public async Task ClienteLeeYReiniciaElCarrilPorTcp()
        {
            Servidor.Orden("3R", true);
            Servidor.Vuelta(3, 4.5);
            Servidor.Vuelta(3, 4.25);
            // Over TCP the reply has no lane number and uses ;. For laps 4.5 and 4.25 it gives
            // count 2, fastest lap number 2, fastest time 4.250 and last time 4.250, then the
            // recent times 4.250 and 4.500.
            Assert.Equal("2;2;4.250;4.250;4.250;4.500", await Cliente.ConectarAsync(3, "127.0.0.1"));
            // Reset over TCP returns the empty lane: count 0, fastest lap number 0 and both times
            // 0.000, with no recent list.
            Assert.Equal("0;0;0.000;0.000", await Cliente.ReiniciaAsync(3, "127.0.0.1"));
            // Zero connections on the TCP port shows that the client closed its socket after each
            // order.
            Assert.Equal(0, Conexiones(ServidorVueltas.PuertoTcp));
            Assert.StartsWith("3\n0\n", Servidor.Orden("3D", true));
        }
    }
}
