/*
 * Appends one line per call, prefixed with the local time, to log.txt in the local application
 * data folder; File.AppendAllText creates the file if it does not exist.
 */
using System;
using System.IO;

namespace CydaVio
{
    public class Log
    {
        public void EscribirLog(string texto)
        {
            var fichero = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "log.txt");
            File.AppendAllText(fichero, DateTime.Now + " " + texto + Environment.NewLine);
        }
    }
}
