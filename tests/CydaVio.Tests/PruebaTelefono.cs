/*
 * Abstract xUnit base class that gives each test a fresh temporary data folder (set as
 * XDG_DATA_HOME), captures console output, and switches on a Telefono. Tests drive it with Hacer
 * and poll with Esperar. Esperar reads both the phone screen and the captured console text. A
 * single lap server at DireccionServidor is started lazily and shared by all tests. Parallel runs
 * are disabled because the server, Console.Out and the environment variable are process-wide.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LapServer;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CydaVio.Tests
{
    public abstract class PruebaTelefono : IDisposable
    {
        protected const string DireccionServidor = "127.0.0.1:18080";
        static ServidorVueltas servidor;
        readonly StringWriter salida = new StringWriter();
        readonly TextWriter consola = Console.Out;
        protected readonly string Carpeta = Path.Combine(Path.GetTempPath(), "cydavio-" + Guid.NewGuid());
        protected readonly Telefono Telefono;

        protected PruebaTelefono()
        {
            Directory.CreateDirectory(Carpeta);
            // Set before Telefono.Encender, so anything located through XDG_DATA_HOME at power-on
            // uses this test's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Carpeta);
            Console.SetOut(TextWriter.Synchronized(salida));
            Telefono = Telefono.Encender();
        }

        protected static ServidorVueltas Servidor
        {
            get
            {
                // Started once and never stopped; later tests reuse the same instance.
                if (servidor == null)
                {
                    servidor = new ServidorVueltas();
                    servidor.Iniciar(DireccionServidor);
                }
                return servidor;
            }
        }

        protected string Salida => salida.ToString();

        /// <summary>
        /// With no orders, it returns the current screen; otherwise it returns the screen after the
        /// last order.
        /// </summary>
        protected string Hacer(params string[] ordenes)
        {
            var pantalla = Telefono.Pantalla();
            foreach (var orden in ordenes)
            {
                pantalla = Telefono.Ejecutar(orden);
            }
            return pantalla;
        }

        protected void Esperar(params string[] textos)
        {
            var reloj = Stopwatch.StartNew();
            string pantalla;
            // Checks every text against the screen plus console output, retrying every 100 ms and
            // failing after 20 seconds with the last content seen.
            while (!Array.TrueForAll(textos, (pantalla = Telefono.Pantalla() + Salida).Contains))
            {
                Assert.True(reloj.Elapsed < TimeSpan.FromSeconds(20), "No aparece " + string.Join(" / ", textos) + " en:\n" + pantalla);
                Thread.Sleep(100);
            }
        }

        protected string Fichero(string nombre)
        {
            return Path.Combine(Carpeta, nombre);
        }

        protected static int Conexiones(int puerto)
        {
            // Column 2 is the remote address and column 3 the state (01 established, 08
            // close-wait); port 18080 matches ":46A0".
            return File.ReadLines("/proc/net/tcp").Concat(File.ReadLines("/proc/net/tcp6")).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Count(c => c[2].EndsWith(":" + puerto.ToString("X4")) && (c[3] == "01" || c[3] == "08"));
        }

        public void Dispose()
        {
            // Restores the console before deleting the folder, leaving the next test a clean
            // process state.
            Console.SetOut(consola);
            Directory.Delete(Carpeta, true);
        }
    }
}
