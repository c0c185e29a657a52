/*
 * Messages shown by the menus, kept in one place like a designer resource class (without resx).
 */
namespace ActuarialExcelAddin.Resources
{
    internal static class Mess
    {
        /// <summary>Status bar text while a menu runs ("en traitement": in processing).</summary>
        public static string EnTraitement
        {
            get { return "Processing..."; }
        }

        /// <summary>Shown when the active workbook has no Data sheet.</summary>
        public static string FeuilleDataNonPresente
        {
            get { return "The 'Data' sheet is not present in the active workbook. Processing will stop."; }
        }

        /// <summary>Shown after a key has been accepted.</summary>
        public static string PleaseRestart
        {
            get { return "Registration succeeded. Please restart Excel for the registration to take effect."; }
        }
    }
}
