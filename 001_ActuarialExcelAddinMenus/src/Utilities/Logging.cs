/*
 * The add-in's log: one timestamped line per entry, appended to
 * %LOCALAPPDATA%\ActuarialExcelAddin\ActuarialExcelAddin.log.
 */
using System;
using System.Globalization;
using System.IO;

namespace ActuarialExcelAddin.Utilities
{
    public class Logging
    {
        private static readonly object sync = new object();

        /// <summary>Full path of the log file.</summary>
        public string LogPath { get; private set; }

        public Logging()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ActuarialExcelAddin");
            LogPath = Path.Combine(folder, "ActuarialExcelAddin.log");
        }

        /// <summary>Appends message to the log with the current date and time.</summary>
        public void WriteLog(string message)
        {
            lock (sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
            }
        }
    }
}
