/*
 * Sends single-command requests for one lane to a lap server over TCP and returns its text reply.
 * The public async methods store the lane and address in static fields, connect, and let a
 * completion callback send the command and store the reply in a shared static field, which they
 * return after closing the socket. Any failure inside a callback turns the reply into "Error".
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CydaVio
{
    public class Cliente
    {
        /// <summary>
        /// Reply buffer shared by both callbacks; one reply is read into it, capped at 1024 bytes.
        /// </summary>
        static byte[] buffer = new byte[1024];
        static string ip = "192.168.1.143";
        static int puerto = 8081;
        static int numCarril = 1;
        /// <summary>
        /// Written by the callbacks and read by the async methods only after their await, so the
        /// returned value is that call's reply.
        /// </summary>
        static string resultResp = "";
        public Cliente()
        {
        }
        /// <summary>
        /// Asks for lap information; for lane 3 the callback sends the two ASCII bytes "3D".
        /// </summary>
        public static async Task<string> ConectarAsync(int carril, string ipText)
        {
            numCarril = carril;
            ip = ipText;
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Parse throws on malformed address text before any try block, so that exception
            // reaches the caller instead of becoming "Error".
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Parse(ip), puerto);
            // ConnectCallback acts as the end method here, so the send and receive finish before
            // the await returns.
            await Task.Factory.FromAsync(socket.BeginConnect(endpoint, null, socket), ConnectCallback);
            socket.Close();
            return resultResp;
        }

        /// <summary>
        /// Same flow as ConectarAsync but with the reset callback, so lane 2 sends "2R".
        /// </summary>
        public static async Task<string> ReiniciaAsync(int carril, string ipText)
        {
            numCarril = carril;
            ip = ipText;
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Parse(ip), puerto);
            await Task.Factory.FromAsync(socket.BeginConnect(endpoint, null, socket), ConnectCallbackRei);
            socket.Close();
            return resultResp;
        }

        /// <summary>
        /// Connects to the second address of a DNS result, so the host entry must hold at least two
        /// addresses, and routes the connection to the lap-information callback.
        /// </summary>
        private static void GetHostEntryCallback(IAsyncResult result)
        {
           IPHostEntry host = Dns.EndGetHostEntry(result);               
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint endpoint = new IPEndPoint(host.AddressList[1], puerto);                      
            socket.BeginConnect(endpoint, new AsyncCallback(ConnectCallback), socket);
        }

        /// <summary>
        /// If the connect failed, Send on the unconnected socket throws and the catch stores
        /// "Error".
        /// </summary>
        private static void ConnectCallback(IAsyncResult result)
        {
            try
            {
                Socket handler = (Socket)result.AsyncState;

                // Se envía la solicitud para la vuelta en información
                string text = numCarril.ToString() + "D";
                byte[] msg = Encoding.ASCII.GetBytes(text);
                handler.Send(msg);

                // Se recibe la respuesta del servidor
                int bytesRec = handler.Receive(buffer);
                resultResp = Encoding.ASCII.GetString(buffer, 0, bytesRec);                
            }
            catch (Exception)
            {
                resultResp = "Error";
            }
        }

        private static void ConnectCallbackRei(IAsyncResult result)
        {
            try
            {
                // The socket comes from the state argument passed to BeginConnect.
                Socket handler = (Socket)result.AsyncState;

                // Se envía la solicitud de reinicio del carril
                string text = numCarril.ToString() + "R";
                byte[] msg = Encoding.ASCII.GetBytes(text);
                handler.Send(msg);

                // Se recibe la respuesta del servidor
                int bytesRec = handler.Receive(buffer);
                resultResp = Encoding.ASCII.GetString(buffer, 0, bytesRec);                
            }
            catch (Exception)
            {
                resultResp = "Error";
            }
        }
    }
}
