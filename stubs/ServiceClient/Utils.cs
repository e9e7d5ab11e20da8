// Stand-in for the logging helpers of the maker's ServiceClient library, which can't be had.
using System;
using System.IO;

namespace ServiceClient
{
    public static class Utils
    {
        /// <summary>
        /// The client's log name; its file is LogClient + ".log" in the log folder.
        /// </summary>
        public const string LogClient = "Startup";

        private static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ServiceClient", "Logs");

        /// <summary>
        /// Makes the log folder. Never throws; a failure only means nothing is logged.
        /// </summary>
        public static bool TryInitializeLogging()
        {
            try
            {
                Directory.CreateDirectory(LogFolder);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one dated line to the log's file. Logging never stops the caller, so a
        /// failure to write is dropped.
        /// </summary>
        public static void WriteLog(string log, string file, int line, string level, string message)
        {
            try
            {
                File.AppendAllText(Path.Combine(LogFolder, log + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + file + ":" + line + " " + message + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
