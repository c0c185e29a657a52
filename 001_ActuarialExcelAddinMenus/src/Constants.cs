/*
 * Fixed values of the add-in.
 */
using System.IO;

namespace ActuarialExcelAddin
{
    internal static class Constants
    {
        /// <summary>File name of the help document shipped beside the add-in's assembly.</summary>
        public const string DocName = "ActuarialExcelAddin-Help.html";

        /// <summary>Full path of the help document opened by the Help command.</summary>
        public static string DocPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Constants).Assembly.Location), DocName); }
        }
    }
}
