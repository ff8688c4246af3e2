/*
 * Checks the Android side through the phone harness. A simulated push must become notification 0,
 * which opens MainActivity. Starting MiServicio through DependencyService must log the service
 * start with its foreground notification 1, and stopping it must log the stop.
 */
using Xamarin.Forms;
using Xunit;

namespace CydaVio.Tests
{
    public class AndroidTests : PruebaTelefono
    {
        [Fact]
        public void UnPushPublicaUnaNotificacionQueAbreMainActivity()
        {
            Hacer("push Carrera|Resistencia el sábado");
            Assert.Contains("notification 0: Carrera: Resistencia el sábado -> MainActivity\n", Salida);
        }

        [Fact]
        public void ElServicioDePrimerPlanoArrancaYPara()
        {
            DependencyService.Get<IMiServicio>().Start();
            Assert.Contains("service started: MiServicio\nnotification 1: CydaVio: Conectado al carril\n", Salida);
            DependencyService.Get<IMiServicio>().Stop();
            Assert.EndsWith("service stopped: MiServicio\n", Salida);
        }
    }
}
