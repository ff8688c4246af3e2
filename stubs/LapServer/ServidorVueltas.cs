// Stand-in of the track's lap-timing service: HTTP /api/Carril?info=<lane><cmd> and TCP port 8081.
// Each line "<lane> <seconds>" on standard input is a lap completed on that lane.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LapServer
{
    /// <summary>
    /// Keeps a lap list for each of lanes 1 to 8 under one lock. Orden replies with the lap count,
    /// the 1-based number of the fastest lap (0 when there are none), the fastest and last times,
    /// and then up to 15 recent times, newest first. B blocks a lane, and Vuelta drops that lane's
    /// laps until U.
    /// </summary>
    public class ServidorVueltas
    {
        public const int PuertoTcp = 8081;

        readonly List<double>[] vueltas = Enumerable.Range(0, 9).Select(_ => new List<double>()).ToArray();
        readonly bool[] bloqueados = new bool[9];
        HttpListener http;
        TcpListener tcp;

        public static void Main(string[] args)
        {
            var direccion = args.Length > 0 ? args[0] : "127.0.0.1:8080";
            var servidor = new ServidorVueltas();
            servidor.Iniciar(direccion);
            Console.WriteLine("Servicio de vueltas en http://" + direccion + " y TCP " + PuertoTcp);
            string linea;
            while ((linea = Console.ReadLine()) != null)
            {
                var partes = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (partes.Length == 2 && int.TryParse(partes[0], out var carril) && double.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var segundos))
                {
                    servidor.Vuelta(carril, segundos);
                }
            }
            servidor.Detener();
        }

        public void Iniciar(string direccion)
        {
            http = new HttpListener();
            http.Prefixes.Add("http://" + direccion + "/");
            http.Start();
            tcp = new TcpListener(IPAddress.Parse(direccion.Split(':')[0]), PuertoTcp);
            tcp.Start();
            Task.Run(AtenderHttp);
            Task.Run(AtenderTcp);
        }

        public void Detener()
        {
            http.Close();
            tcp.Stop();
        }

        public void Vuelta(int carril, double segundos)
        {
            lock (vueltas)
            {
                if (carril >= 1 && carril <= 8 && !bloqueados[carril])
                {
                    vueltas[carril].Add(segundos);
                }
            }
        }

        public string Orden(string orden, bool conCarril)
        {
            lock (vueltas)
            {
                if (orden.Length != 2 || !int.TryParse(orden.Substring(0, 1), out var carril) || carril < 1 || carril > 8 || !"DRBU".Contains(orden[1]))
                {
                    return "Error";
                }
                switch (orden[1])
                {
                    case 'R':
                        vueltas[carril].Clear();
                        break;
                    case 'B':
                        bloqueados[carril] = true;
                        break;
                    case 'U':
                        bloqueados[carril] = false;
                        break;
                }
                var lista = vueltas[carril];
                var rapida = lista.Count == 0 ? 0 : lista.IndexOf(lista.Min()) + 1;
                var lineas = new List<string> { lista.Count.ToString(), rapida.ToString(), Tiempo(lista.DefaultIfEmpty(0).Min()), Tiempo(lista.LastOrDefault()) };
                lineas.AddRange(Enumerable.Reverse(lista).Take(15).Select(Tiempo));
                if (conCarril)
                {
                    lineas.Insert(0, carril.ToString());
                }
                return string.Join(conCarril ? "\n" : ";", lineas);
            }
        }

        static string Tiempo(double segundos)
        {
            return segundos.ToString("0.000", CultureInfo.InvariantCulture);
        }

        async Task AtenderHttp()
        {
            while (http.IsListening)
            {
                HttpListenerContext contexto;
                try
                {
                    contexto = await http.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var respuesta = "Error";
                if (contexto.Request.Url.AbsolutePath == "/api/Carril")
                {
                    respuesta = Orden(contexto.Request.QueryString["info"] ?? "", true);
                }
                var cuerpo = Encoding.UTF8.GetBytes("\"" + respuesta.Replace("\n", "\\n") + "\"");
                contexto.Response.ContentType = "application/json";
                contexto.Response.ContentLength64 = cuerpo.Length;
                contexto.Response.OutputStream.Write(cuerpo, 0, cuerpo.Length);
                contexto.Response.Close();
            }
        }

        async Task AtenderTcp()
        {
            while (true)
            {
                Socket cliente;
                try
                {
                    cliente = await tcp.AcceptSocketAsync();
                }
                catch (Exception)
                {
                    return;
                }
                using (cliente)
                {
                    var buffer = new byte[64];
                    var leidos = cliente.Receive(buffer);
                    var orden = Encoding.ASCII.GetString(buffer, 0, leidos).Trim();
                    cliente.Send(Encoding.ASCII.GetBytes(orden.EndsWith("D") || orden.EndsWith("R") ? Orden(orden, false) : "Error"));
                }
            }
        }
    }
}
